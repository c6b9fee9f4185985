/*
 * Predator version of the spawn container, holding a list of AIHerdSpawnInfoPredator entries that
 * starts empty.
 */
using System.Collections.Generic;

public class AIHerdSpawnInfoContainerPredator : AIHerdSpawnInfoContainer
{
	public List<AIHerdSpawnInfoPredator> AIHerdSpawnInfoPredators = new List<AIHerdSpawnInfoPredator>();
}
