/*
 * Base SR record with server ID, client ID and item ID, the first three fields of SaveSMBase.
 */
using System;

[Serializable]
public class SaveSRBase
{
	public int IDServer;

	public int IDClient;

	public int ItemID;
}
