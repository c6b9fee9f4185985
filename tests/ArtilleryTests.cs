// J29: a ballista (4350) placed on the test's plot and built by the colonists, aimed at a target 20 blocks north of it:
// the colonist who fires it takes his place behind it (on the side away from the target), out of his bolts' way.
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class ArtilleryTests
{
	readonly WorldFixture world;

	public ArtilleryTests(WorldFixture world) { this.world = world; }

	[Fact]
	public void CrewStandsBehindTheBallista()
	{
		BuildComponentArtillery ballista = WorldFixture.PlaceAndBuild<BuildComponentArtillery>(4350, () => MainManager.BuildingManager.BuildComponentsArtillery.Count);
		Vector3 target = ballista.transform.position + new Vector3(0f, 0f, 20f);
		BuildComponentArtillery.FLIGHT_PATH_VALID valid = BuildComponentArtillery.FLIGHT_PATH_VALID.VALID;
		TFlightPath path = BuildComponentArtillery.RecalculateFlightPath(ballista, target, ref valid);
		TerrainBlock crew = BuildComponentArtillery.GetValidTerrainBlockArtillery(ballista, path.Rotation.eulerAngles.y);
		Assert.NotNull(crew);
		Vector3 spot = TF.GetTerrainBlockGlobalTopMiddlePosition(crew);
		Assert.True(Vector3.Distance(spot, target) > Vector3.Distance(ballista.transform.position, target) + 0.5f, "crew at " + spot + ", ballista at " + ballista.transform.position + ", target " + target);
	}
}
