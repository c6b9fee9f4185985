/*
 * Popup that lets the user pick a marker sprite and colour for one Npc. Init clones one sprite
 * slot per entry in Sprites and one colour slot per entry in Colors from hidden prefabs. ReInitPos
 * places and shows the popup for an Npc, and ReInit highlights the slots matching the Npc's stored
 * MarkerSpriteID and MarkerColorID. Clicking a slot sends the new pair through NTSetMarkerClient,
 * refreshes the highlights and has the Npc's top panel recheck its marker; SetNull hides the
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UIAICMarkerPanelScript : MonoBehaviour
{
    [SerializeField]
    public List<Color> Colors;

    [SerializeField]
    private Vector2 offSet;

    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    public List<Sprite> Sprites;

    [SerializeField]
    private GameObject prefabSpriteSlot;

    [SerializeField]
    private RectTransform parentSpriteSlot;

    [SerializeField]
    private List<UIAICMarkerSpriteSlotPanelScript> uiSpriteSlots;

    [SerializeField]
    private GameObject prefabColorSlot;

    [SerializeField]
    private RectTransform parentColorSlot;

    [SerializeField]
    private List<UIClothChangeColorSlotPanelScript> uiColorSlots;

    public Npc Npc;

    public UIAICMarkerPanelScript()
    {
        offSet = new Vector2(0, 0);

        uiSpriteSlots = new List<UIAICMarkerSpriteSlotPanelScript>();
        uiColorSlots = new List<UIClothChangeColorSlotPanelScript>();
    }

    public void Init()
    {
        // Hides the templates; each clone is switched on after it is created.
        prefabSpriteSlot.gameObject.SetActive(false);
        prefabColorSlot.gameObject.SetActive(false);

        CreateSpriteSlots();
        CreateColorSlots();
    }

    private void CreateSpriteSlots()
    {
        for (int i = 0; i < Sprites.Count; i++)
        {
            // The slot's position in uiSpriteSlots later serves as the sprite ID, both for clicks
            // and for highlighting.
            UIAICMarkerSpriteSlotPanelScript newSlot = UITools.CreateAndLinkPanelPrefab(prefabSpriteSlot, parentSpriteSlot, uiSpriteSlots);
            newSlot.gameObject.SetActive(true);
            newSlot.ReInit(this, Sprites[i]);
        }
    }

    private void CreateColorSlots()
    {
        for (int i = 0; i < Colors.Count; i++)
        {
            UIClothChangeColorSlotPanelScript newSlot = UITools.CreateAndLinkPanelPrefab(prefabColorSlot, parentColorSlot, uiColorSlots);
            newSlot.gameObject.SetActive(true);
            newSlot.ReInit(this, Colors[i]);
        }
    }

    public void ReInitPos(Vector2 pos, Npc npc)
    {
        // offSet shifts the popup away from the given position.
        uiShiftHider.SetPosIn(pos + offSet);
        uiShiftHider.SetActive(true);
        ReInit(npc);

        AudioKeys.Play("aui_ui_click00");
    }

    public void ReInit(Npc npc)
    {
        this.Npc = npc;

        // Without a top section panel the Npc is still stored, but no highlights are refreshed.
        if (this.Npc.UITopNpcSectionMainPanelScript == null) return;

        // slots
        npc.UITopNpcSectionMainPanelScript.RecheckMarker();
        foreach (var s in uiSpriteSlots)
        {
            s.SetSelected(false);
        }
        // IDs outside the slot range, such as -1, leave every sprite slot unselected.
        if (npc.NpcOverviewInfo.MarkerSpriteID >= 0 && npc.NpcOverviewInfo.MarkerSpriteID < uiSpriteSlots.Count)
        {
            uiSpriteSlots[npc.NpcOverviewInfo.MarkerSpriteID].SetSelected(true);
        }

        foreach (var c in uiColorSlots)
        {
            c.SetSelected(false);
        }
        if (npc.NpcOverviewInfo.MarkerColorID >= 0 && npc.NpcOverviewInfo.MarkerColorID < uiColorSlots.Count)
        {
            uiColorSlots[npc.NpcOverviewInfo.MarkerColorID].SetSelected(true);
        }
    }

    public void ButtonActionSprite(UIAICMarkerSpriteSlotPanelScript u)
    {
        // IndexOf gives -1 for a slot not in the list; the current colour ID is sent unchanged
        // alongside the new sprite ID.
        int spriteID = uiSpriteSlots.IndexOf(u);
        if (this.Npc != null)
        {
            this.Npc.NpcOverviewInfo.NTSetMarkerClient(this.Npc, spriteID, this.Npc.NpcOverviewInfo.MarkerColorID);
        }
        // ReInit and the line after dereference this.Npc without a check, so ReInit or ReInitPos
        // must have set an Npc first.
        ReInit(this.Npc);

        if (this.Npc.UITopNpcSectionMainPanelScript != null)
        {
            this.Npc.UITopNpcSectionMainPanelScript.RecheckMarker();
        }

        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionColor(UIClothChangeColorSlotPanelScript u, Color32 color)
    {
        // The ID comes from the slot's list position, not from the color argument; the current
        // sprite ID is kept.
        int colorID = uiColorSlots.IndexOf(u);
        if (this.Npc != null)
        {
            this.Npc.NpcOverviewInfo.NTSetMarkerClient(this.Npc, this.Npc.NpcOverviewInfo.MarkerSpriteID, colorID);
        }
        ReInit(this.Npc);

        if (this.Npc.UITopNpcSectionMainPanelScript != null)
        {
            this.Npc.UITopNpcSectionMainPanelScript.RecheckMarker();
        }

        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionClose()
    {
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        // Only hides the popup; Npc keeps its last value.
        uiShiftHider.SetActive(false);
    }
}
