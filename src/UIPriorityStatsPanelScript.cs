/*
 * Lists the main owner's buildings or terrain zones in two tabs, each split into fixed groups that
 * show a localized title. The static flags CONSCTRUCTIONS_ACTIVE and ZONES_ACTIVE record which tab
 * is showing, and they are shared by every instance. Init must run first: it hides the prefab
 * templates and wires the two tab buttons. ReInit then shows the panel and rebuilds the active
 * tab. A rebuild reuses the group panels by index and creates any that are missing from a prefab.
 * It then fills each group from a filtered list and forces the layout to update.
 * TryUpdateConstruction and TryUpdateZones refresh only the entries that already exist, and only
 * while the panel and the matching tab are visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPriorityStatsPanelScript : MonoBehaviour
{
	[SerializeField] public UIShiftHider uiShiftHider;
	[SerializeField] public UISwitchButtonsSelect switchButtonPanelScript;

	[SerializeField] private GameObject goConstructions;
	/// <summary>
	/// Template for a construction group, kept inactive. Each clone is activated explicitly after
	/// it is created.
	/// </summary>
	[SerializeField] private GameObject prefabUIDictionaryConstruction;
	[SerializeField] private RectTransform parentUIDictionaryConstruction;

	[SerializeField] private GameObject goZones;
	[SerializeField] private GameObject prefabUIDictionaryZones;
	[SerializeField] private RectTransform parentUIDictionaryZones;

	/// <summary>
	/// Group panels are matched to groups by index: four for constructions and three for zones.
	/// Panels already in the list, including ones set up in the inspector, are reused before any
	/// new one is created.
	/// </summary>
	[SerializeField] private List<UIPriorityStatsDictionaryPanelScript> uiDictionaryConstructions = new List<UIPriorityStatsDictionaryPanelScript>();
	[SerializeField] private List<UIPriorityStatsDictionaryPanelScript> uiDictionaryZones = new List<UIPriorityStatsDictionaryPanelScript>();
	/// <summary>
	/// One scratch list serves every group. It is cleared before each fill and passed to each
	/// group's ReInit in turn.
	/// </summary>
	private List<BuildComponent> buildComponentsConstruction = new List<BuildComponent>();
	private List<TerrainZone> terrainZones = new List<TerrainZone>();




	/// <summary>
	/// Static, so the chosen tab outlives closing the panel and is shared by all instances. The
	/// constructions tab is the default.
	/// </summary>
	public static bool CONSCTRUCTIONS_ACTIVE = true;
	public static bool ZONES_ACTIVE;




	/// <summary>
	/// If both flags were set, ActionConstructions clears ZONES_ACTIVE first, so only the
	/// construction tab gets built. If neither flag is set, the panel is shown without a rebuild.
	/// </summary>
	public void ReInit()
	{
		uiShiftHider.SetActive(true);

		if (CONSCTRUCTIONS_ACTIVE)
		{
			ActionConstructions();
		}

		if (ZONES_ACTIVE)
		{
			ActionZones();
		}	
	}

	public void Init()
	{
		prefabUIDictionaryConstruction.gameObject.SetActive(false);
		prefabUIDictionaryZones.gameObject.SetActive(false);

		// The order of the actions gives the tab indices: 0 is constructions and 1 is zones.
		switchButtonPanelScript.Init(
			ButtonActionConstructions,
			ButtonActionZones
		);

		// Marks tab 0, which matches the default CONSCTRUCTIONS_ACTIVE = true.
		switchButtonPanelScript.SetButtonClickedAtIndexWithOutAction(0);
	}

	/// <summary>
	/// The click sound is played only by the tab buttons. ReInit calls ActionConstructions and
	/// ActionZones directly, so rebuilding on reopen makes no sound.
	/// </summary>
	private void ButtonActionConstructions()
	{
		AudioKeys.PlayWithOutRandom("aui_ui_click00");
		ActionConstructions();
	}

	private void ButtonActionZones()
	{
		AudioKeys.PlayWithOutRandom("aui_ui_click00");
		ActionZones();
	}

	private void ActionConstructions()
	{
		// Clearing both flags and both containers first leaves exactly one tab flag true
		// afterwards.
		SetAllPanelsActiveFalse();

		CONSCTRUCTIONS_ACTIVE = true;

		goConstructions.gameObject.SetActive(true);

		ReInitBuildComponents();
	}

	private void ActionZones()
	{
		SetAllPanelsActiveFalse();

		goZones.gameObject.SetActive(true);
		ZONES_ACTIVE = true;

		ReInitZones();
	}

	private void SetAllPanelsActiveFalse()
	{
		CONSCTRUCTIONS_ACTIVE = false;
		ZONES_ACTIVE = false;

		goConstructions.gameObject.SetActive(false);
		goZones.gameObject.SetActive(false);
	}

	private void ReInitBuildComponents()
	{
		// There are four fixed groups. Group 0 holds KITCHEN and BUTCHER crafts. Group 1 holds
		// CRAFT crafts plus resource burners. Group 2 holds ANIMALFEED crafts plus feeders. Group
		// 3 holds science components.
		for (int i = 0; i < 4; i++)
		{
			UIPriorityStatsDictionaryPanelScript ui = null;

			// A new panel is created only when the list has no panel at this index yet. Panels
			// from earlier rebuilds are reused.
			if (i >= uiDictionaryConstructions.Count)
			{
				ui = UITools.CreateAndLinkPanelPrefab(prefabUIDictionaryConstruction, parentUIDictionaryConstruction, uiDictionaryConstructions);
				ui.gameObject.SetActive(true);
				// Init runs once for each new panel, before ReInit fills it below.
				ui.Init();
			}
			else
			{
				ui = uiDictionaryConstructions[i];
			}

			if (i == 0)
			{
				buildComponentsConstruction.Clear();

				foreach (BuildComponentCraft bc in MainManager.BuildingManager.BuildComponentsCraft)
				{
					// Only components owned by the main owner are listed.
					if (bc.NTIdentity.IsMainOwner())
					{
						if(bc.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN
						|| bc.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
						{
							buildComponentsConstruction.Add(bc);
						}
					}
				}

				// Comparing y to x sorts in descending order of SortPriorityMenuBuild, so
				// priorities 5, 1, 3 end up as 5, 3, 1. List.Sort is not stable, so equal
				// priorities can come out in any order.
				buildComponentsConstruction.Sort((BuildComponent x, BuildComponent y) => y.ItemBuildComponent.PSISortInfo.SortPriorityMenuBuild.CompareTo(x.ItemBuildComponent.PSISortInfo.SortPriorityMenuBuild));
				ui.ReInit(buildComponentsConstruction);

				ui.TextTitle.text = LanguageManager.GetEntry("ui_ingame_prioritytats_construction_cooking_title");
			}
			else if (i == 1)
			{
				buildComponentsConstruction.Clear();

				foreach (BuildComponentCraft bc in MainManager.BuildingManager.BuildComponentsCraft)
				{
					if (bc.NTIdentity.IsMainOwner()
						&& bc.ComponentType == BuildComponentCraft.COMPONENT_TYPE.CRAFT)
					{
						buildComponentsConstruction.Add(bc);
					}
				}

				// Resource burners are added without a type filter. The sort that follows mixes
				// them in with the craft components.
				foreach (BuildComponentResourceBurner bc in MainManager.BuildingManager.BuildComponentsResourceBurner)
				{
					if (bc.NTIdentity.IsMainOwner())
					{
						buildComponentsConstruction.Add(bc);
					}
				}

				buildComponentsConstruction.Sort((BuildComponent x, BuildComponent y) => y.ItemBuildComponent.PSISortInfo.SortPriorityMenuBuild.CompareTo(x.ItemBuildComponent.PSISortInfo.SortPriorityMenuBuild));
				ui.ReInit(buildComponentsConstruction);

				ui.TextTitle.text = LanguageManager.GetEntry("ui_ingame_prioritytats_construction_crafting_title");
			}
			else if (i == 2)
			{
				buildComponentsConstruction.Clear();

				foreach (BuildComponentCraft bc in MainManager.BuildingManager.BuildComponentsCraft)
				{
					if (bc.NTIdentity.IsMainOwner()
						&& bc.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
					{
						buildComponentsConstruction.Add(bc);
					}
				}

				foreach (BuildComponentFeeder bc in MainManager.BuildingManager.BuildComponentsFeeder)
				{
					if (bc.NTIdentity.IsMainOwner())
					{
						buildComponentsConstruction.Add(bc);
					}
				}

				buildComponentsConstruction.Sort((BuildComponent x, BuildComponent y) => y.ItemBuildComponent.PSISortInfo.SortPriorityMenuBuild.CompareTo(x.ItemBuildComponent.PSISortInfo.SortPriorityMenuBuild));
				ui.ReInit(buildComponentsConstruction);

				ui.TextTitle.text = LanguageManager.GetEntry("ui_ingame_prioritytats_construction_animalfeed_title");
			}
			else if (i == 3)
			{
				buildComponentsConstruction.Clear();

				foreach (BuildComponentScience bc in MainManager.BuildingManager.BuildComponentsScience)
				{
					if (bc.NTIdentity.IsMainOwner())
					{
						buildComponentsConstruction.Add(bc);
					}
				}

				buildComponentsConstruction.Sort((BuildComponent x, BuildComponent y) => y.ItemBuildComponent.PSISortInfo.SortPriorityMenuBuild.CompareTo(x.ItemBuildComponent.PSISortInfo.SortPriorityMenuBuild));
				ui.ReInit(buildComponentsConstruction);

				ui.TextTitle.text = LanguageManager.GetEntry("ui_ingame_prioritytats_construction_research_title");
			}
		}

		// Rebuilds the layout at once, so the group sizes match the new entries in this same
		// frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate(parentUIDictionaryConstruction);
	}

	/// <summary>
	/// Does nothing unless the panel is visible and the construction tab is active. Otherwise it
	/// scans every entry of every group and reinitializes each one whose ReferencedObject equals
	/// the given component. A component with no entry is not added; that takes a full rebuild.
	/// </summary>
	public void TryUpdateConstruction(BuildComponent buildComponent)
	{
		if (!uiShiftHider.IS_ACTIVE || !CONSCTRUCTIONS_ACTIVE)
		{
			return;
		}

		foreach (UIPriorityStatsDictionaryPanelScript ui in uiDictionaryConstructions)
		{
			foreach (UIPriorityStatsDictionaryEntryPanelScript entry in ui.uiEntires)
			{
				if (entry.ReferencedObject == buildComponent)
				{
					entry.ReInit(buildComponent);
				}
			}
		}
	}

	public void ReInitZones()
	{
		// There are three fixed groups. Group 0 holds ITEMS zones and group 2 holds TRADE zones,
		// both taken from TerrainZonesItems. Group 1 holds all plant zones. Zones are not sorted,
		// so they keep the manager's order.
		for (int i = 0; i < 3; i++)
		{
			UIPriorityStatsDictionaryPanelScript ui = null;

			if (i >= uiDictionaryZones.Count)
			{
				ui = UITools.CreateAndLinkPanelPrefab(prefabUIDictionaryZones, parentUIDictionaryZones, uiDictionaryZones);
				ui.gameObject.SetActive(true);
				ui.Init();
			}
			else
			{
				ui = uiDictionaryZones[i];
			}

			if (i == 0)
			{
				terrainZones.Clear();

				foreach (TerrainZone tZone in MainManager.TerrainZoneManager.TerrainZonesItems)
				{
					if (tZone.NTIdentity.IsMainOwner() && tZone.Type == TerrainZone.TYPE.ITEMS)
					{
						terrainZones.Add(tZone);
					}
				}

				ui.ReInit(terrainZones);

				ui.TextTitle.text = LanguageManager.GetEntry("ui_ingame_prioritytats_zone_items_title");
			}
			else if (i == 1)
			{
				terrainZones.Clear();

				foreach (TerrainZone tZone in MainManager.TerrainZoneManager.TerrainZonesPlants)
				{
					if (tZone.NTIdentity.IsMainOwner())
					{
						terrainZones.Add(tZone);
					}
				}

				ui.ReInit(terrainZones);
				
				ui.TextTitle.text = LanguageManager.GetEntry("ui_ingame_prioritytats_zone_plants_title");
			}
			else if (i == 2)
			{
				terrainZones.Clear();

				foreach (TerrainZone tZone in MainManager.TerrainZoneManager.TerrainZonesItems)
				{
					if (tZone.NTIdentity.IsMainOwner() && tZone.Type == TerrainZone.TYPE.TRADE)
					{
						terrainZones.Add(tZone);
					}
				}

				ui.ReInit(terrainZones);

				ui.TextTitle.text = LanguageManager.GetEntry("ui_ingame_prioritytats_zone_trade_title");
			}
		}

		LayoutRebuilder.ForceRebuildLayoutImmediate(parentUIDictionaryZones);
	}

	/// <summary>
	/// Follows the same rule as TryUpdateConstruction, but for zones. It runs only while the zones
	/// tab is visible.
	/// </summary>
	public void TryUpdateZones(TerrainZone terrainZone)
	{
		if (!uiShiftHider.IS_ACTIVE || !ZONES_ACTIVE)
		{
			return;
		}

		foreach (UIPriorityStatsDictionaryPanelScript ui in uiDictionaryZones)
		{
			foreach (UIPriorityStatsDictionaryEntryPanelScript entry in ui.uiEntires)
			{
				if (entry.ReferencedObject == terrainZone)
				{
					entry.ReInit(terrainZone);
				}
			}
		}
	}

	/// <summary>
	/// Unlike TryUpdateZones, this rebuilds all three zone groups, so it picks up zones that were
	/// added or removed.
	/// </summary>
	public void TryUpdateZonesAll()
	{
		if (!uiShiftHider.IS_ACTIVE || !ZONES_ACTIVE)
		{
			return;
		}

		ReInitZones();
	}

	/// <summary>
	/// Hides the panel before the top main panel's SetAllActiveFalseLeft runs.
	/// </summary>
	public void ButtonActionClose()
	{
		AudioKeys.PlayWithOutRandom("aui_ui_click00");
		SetNull();
		MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalseLeft();
	}

	/// <summary>
	/// Only hides the panel. The tab flags and the created panels are kept, so ReInit restores the
	/// last tab.
	/// </summary>
	public void SetNull()
	{
		uiShiftHider.SetActive(false);
	}
}
