/*
 * Pooled particle effect that goes back to its pool as soon as its particle system has stopped. It
 * also shows or hides its particles by comparing the cave transparency layer with the height index
 * of the terrain chunk it sits in.
 */
using UnityEngine;

public class POImpact : PoolObject
{
	[SerializeField]
	protected TParticleSystem TParticleSystem;

	public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
	{
		// The particle system is initialised before the base call links the object to its pool.
		TParticleSystem.Init();
		base.InitPoolObject(linkedObjectPool);
	}

	private void Update()
	{
		if (IsActive && TParticleSystem.IsStopped())
		{
			DeActivateObject();
		}
	}

	public override void ActivateObject()
	{
		IsActive = true;
		base.ActivateObject();
		// Stop then Play restarts the effect from the beginning on every activation.
		TParticleSystem.Stop();
		TParticleSystem.Play();
		SetVisible(isVisible: true);
		// This runs after SetVisible(true), so the layer check can hide the particles again.
		ResetTransparency();
	}

	public override void DeActivateObject()
	{
		IsActive = false;
		base.DeActivateObject();
		TParticleSystem.Stop();
		base.transform.position = Vector3.zero;
		SetVisible(isVisible: false);
	}

	public override void SetAllSpeeds(float speed)
	{
		base.SetAllSpeeds(speed);
		TParticleSystem.SetSimulationSpeed(speed);
	}

	public override void ResetTransparency()
	{
		if (!(TParticleSystem == null))
		{
			TerrainBlock terrainBlockByGlobalPosition = TF.GetTerrainBlockByGlobalPosition(base.transform.position);
			if (!(terrainBlockByGlobalPosition == null))
			{
				// Particles stay visible while the layer is at least the chunk y index minus one.
				// With layer 4, a chunk with y 5 is shown and one with y 6 is hidden. If no block
				// is found, visibility is left as it was.
				bool isVisible = TransparentLayerManager.CAVE_TRANSPARENT_LAYER >= terrainBlockByGlobalPosition.TerrainChunk3Y.TerrainChunkIndex.y - 1;
				TParticleSystem.SetVisible(isVisible);
			}
		}
	}

	private void SetVisible(bool isVisible)
	{
		TParticleSystem.SetVisible(isVisible);
	}
}
