/*
 * Base SM record: server and client IDs, item ID, and a cause object's ID and byte type.
 */
using System;

[Serializable]
public class SaveSMBase
{
	public int IDServer;

	public int IDClient;

	public int ItemID;

	public int CauseObjectID;

	public byte CauseObjectType;
}
