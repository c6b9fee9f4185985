/*
 * Holds the keyed list of NPC group create variants chosen by tech key.
 */
using System.Collections.Generic;

public class AINpcGroupCreateInfoContainer
{
	public string KeyThis;

	public List<AINpcGroupCreateInfo> AINpcGroupCreateInfos = new List<AINpcGroupCreateInfo>();
}
