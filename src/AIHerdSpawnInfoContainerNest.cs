/*
 * Nest version of the spawn container, holding a list of AIHerdSpawnInfoNest entries that starts
 * empty.
 */
using System.Collections.Generic;

public class AIHerdSpawnInfoContainerNest : AIHerdSpawnInfoContainer
{
	public List<AIHerdSpawnInfoNest> AIHerdSpawnInfoNests = new List<AIHerdSpawnInfoNest>();
}
