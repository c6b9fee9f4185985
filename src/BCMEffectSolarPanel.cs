/*
 * Checks how much of a solar panel the sun reaches by casting one ray per cell of a grid laid over
 * the panel. Each ray starts 256 units back along the sun direction from a cell centre. A cell
 * counts as lit when the first hit on the shadow layers is the panel's own collider, or a solar
 * generator just short of the cell. Per-cell results are kept in lastValues and then summed into
 * lit and shadowed counts and ShadowFactor, the lit fraction. Init must run first because it sizes
 * lastValues; Save and Load carry the counts and the per-cell array.
 */
using UnityEngine;

public class BCMEffectSolarPanel : BCMEffectBase
{
	public int PanelsTotal { get; private set; }
	public int PanelsLightend { get; private set; }
	public int PanelsShadowed { get; private set; }
	public float ShadowFactor { get; private set; }

	[SerializeField]
	private float PANEL_WIDTH = 0.7825f;
	[SerializeField]
	private float PANEL_HEIGHT = 1.925f;
	[SerializeField]
	private int PANELS_IN_WIDTH = 3;
	[SerializeField]
	private int PANELS_IN_HEIGHT = 7;
	[SerializeField]
	private LayerMask LayerMaskShadows;
	[SerializeField]
	public Collider ColliderPanel;

	private bool[] lastValues;
	private int panelsLightendUpdated;
	private int panelsShadowedUpated;
	private float shadowFactorUpdated;

	public override void Init(BCM bcm)
	{
		base.Init(bcm);
		// With the defaults this is 3 * 7 = 21 cells.
		this.PanelsTotal = this.PANELS_IN_WIDTH * this.PANELS_IN_HEIGHT;
		this.lastValues = new bool[this.PanelsTotal];
	}

	public void InitFromSolarGenerator()
	{
		this.UpdateSolarPanel(0, this.PanelsTotal);
	}

	public void Load(SaveBCMEffectSolarPanel save)
	{
		base.Load(save);
		this.PanelsLightend = save.PanelsLightend;
		this.PanelsShadowed = save.PanelsShadowed;
		this.ShadowFactor = save.ShadowFactor;
		// The loaded array replaces the one Init allocated, so later updates index into the saved
		// array.
		this.lastValues = save.LastValues;
	}

	public SaveBCMEffectSolarPanel Save()
	{
		SaveBCMEffectSolarPanel saveBCMEffectSolarPanel = new SaveBCMEffectSolarPanel
		{
			PanelsLightend = this.PanelsLightend,
			PanelsShadowed = this.PanelsShadowed,
			ShadowFactor = this.ShadowFactor,
			LastValues = this.lastValues
		};
		base.Save(saveBCMEffectSolarPanel);
		return saveBCMEffectSolarPanel;
	}

	public void SetUpdateSoloarPanel()
	{
		// Publishes the staged results that UpdateSolarPanel has just computed, so the public
		// properties change together.
		this.PanelsLightend = this.panelsLightendUpdated;
		this.PanelsShadowed = this.panelsShadowedUpated;
		this.ShadowFactor = this.shadowFactorUpdated;
	}

	public void UpdateSolarPanel()
	{
		this.UpdateSolarPanel(0, this.PanelsTotal);
	}

	private void UpdateSolarPanel(int startIndex, int length)
	{
		// Cell size in local units, e.g. 0.7825 / 3 ≈ 0.261 wide and 1.925 / 7 = 0.275 high; width
		// is laid along transform.forward and height along transform.right.
		float cellWidth = this.PANEL_WIDTH / (float)this.PANELS_IN_WIDTH;
		float cellHeight = this.PANEL_HEIGHT / (float)this.PANELS_IN_HEIGHT;
		float halfCellWidth = cellWidth / 2f;
		float halfCellHeight = cellHeight / 2f;
		Vector3 forward = base.transform.forward;
		Vector3 right = base.transform.right;
		Vector3 position = base.transform.position;
		Vector3 sunDirection = MainManager.WeatherManager.SunManager.SunLight.transform.forward.normalized;
		for (int i = startIndex; i < startIndex + length; i++)
		{
			// The modulo lets a range wrap past the last cell, e.g. start 20 and length 3 over 21
			// cells visits 20, 0, 1.
			int cellIndex = i % this.PanelsTotal;
			int widthIndex = cellIndex % this.PANELS_IN_WIDTH;
			// Row-major layout: with 3 cells per row, cell 10 is column 1, row 3.
			int heightIndex = cellIndex / this.PANELS_IN_WIDTH;
			Vector3 origin = position + forward * (halfCellWidth + cellWidth * (float)widthIndex) + right * (halfCellHeight + cellHeight * (float)heightIndex);
			// The ray starts 256 units up-sun, so the cell point lies 256 units along it; the
			// 256.5 limit lets the ray reach just past the cell.
			origin -= sunDirection * 256f;
			Ray ray = new Ray(origin, sunDirection);
			this.lastValues[cellIndex] = this.RayCast(ray, 256.5f);
		}
		// Each lit cell adds 1/21 with the defaults, so a fully lit panel gives 1 and a fully
		// shaded one gives 0.
		float factorPerCell = 1f / ((float)this.PANELS_IN_WIDTH * (float)this.PANELS_IN_HEIGHT);
		this.shadowFactorUpdated = 0f;
		this.panelsLightendUpdated = 0;
		this.panelsShadowedUpated = 0;
		// All cells are recounted, not just the updated range, so cells outside a partial range
		// keep their previous result.
		for (int j = 0; j < this.PanelsTotal; j++)
		{
			if (this.lastValues[j])
			{
				this.shadowFactorUpdated += factorPerCell;
				this.panelsLightendUpdated++;
			}
			else
			{
				this.panelsShadowedUpated++;
			}
		}
		this.SetUpdateSoloarPanel();
	}

	/// <summary>
	/// Returns true when the first hit is the panel collider. It also returns true when the hit
	/// lies between distance - 1.6 and distance - 0.5 (254.9 to 256 for 256.5) and belongs to a
	/// solar generator, just short of the cell. No hit, or any other hit, gives false.
	/// </summary>
	private bool RayCast(Ray ray, float distance)
	{
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit, distance, this.LayerMaskShadows))
		{
			if (raycastHit.collider == this.ColliderPanel)
			{
				return true;
			}
			if (raycastHit.distance > distance - 1.6f && raycastHit.distance < distance - 0.5f)
			{
				BuildComponent hitBuildComponent = StatusController.IsHitBuildComponent(raycastHit);
				if (hitBuildComponent != null && hitBuildComponent as BuildComponentPowerSolarGenerator != null)
				{
					return true;
				}
			}
		}
		return false;
	}
}
