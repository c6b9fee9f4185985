/*
 * Status controller for a build component. Init casts the referenced object to BuildComponent and
 * caches an aim point that BuildingManager computes from the component's build status. Destroy
 * checks, terrain block and defence info are read from the component. Terrain block and defence
 * info fall back to the base controller when the component or its item is missing.
 */
using UnityEngine;

public class BuildComponentStatusController : StatusController
{
	public BuildComponent BuildComponent;
	private Vector3 aimMiddlePosition;
	public BuildComponentStatusController()
    {
		// Default aim point one unit up, used until Init replaces it.
		aimMiddlePosition = new Vector3(0, 1f, 0);
    }

    public override void Init(object referencedObject, long timeSpamp)
	{
		base.Init(referencedObject, timeSpamp);
		// The cast throws if Init receives anything other than a BuildComponent.
		BuildComponent = (BuildComponent)ReferencedObject;
		
		aimMiddlePosition = BuildingManager.GetPointOfBuildComponent(BuildComponent, BuildComponent.ItemBuildComponent.PSIBuildStatus.AimPosition);
	}

	public void ResetAimHeight(float factor)
    {
		aimMiddlePosition = BuildingManager.GetPointOfBuildComponent(BuildComponent, BuildComponent.ItemBuildComponent.PSIBuildStatus.AimPosition);
		// The point is recomputed before the offset is added, so calls don't stack: two calls with
		// factor 0.5 still leave it 0.5 above the computed point.
		aimMiddlePosition.y += factor;
	}
	public bool IsDestroyBlocked()
	{
		return BuildComponent.IsDestroyStatusControllerBlocked();
	}
	
	public bool IsTooHotForDestroyJob()
	{
		return BuildComponent.IsTooHotForDestroyJob();
	}

	public override Vector3 GetAimMiddlePosition()
	{
		return aimMiddlePosition;
	}

	public override TerrainBlock GetTerrainBlockOfStatusController()
	{
		if(BuildComponent != null) {
			return BuildComponent.TerrainBlock;
		}
		return base.GetTerrainBlockOfStatusController();
	}

	public override bool IsDead()
	{
		// Health at exactly zero already counts as dead.
		return GetCurrentHealth() <= 0;
	}

	public float GetCurrentHealth()
    {
		return CurrentHealth;
	}

	public override float GetHealthValue01()
	{
		// Plain ratio, not clamped; e.g. 30 of 120 health gives 0.25.
		return (CurrentHealth / MaxHealth);
	}

    public void SetCustomMaxHealth(float maxHealth)
    {
		MaxHealth = maxHealth;
	}

    public override PSIItemDefenceInfo GetItemDefenceInfo()
    {
		if (BuildComponent != null && BuildComponent.ItemBuildComponent != null) {
			return BuildComponent.ItemBuildComponent.PSIItemDefenceInfo;
		}
		return base.GetItemDefenceInfo();
	}
}
