/*
 * Manages the top-of-screen pet overview, where each player animal has a main row plus general,
 * combat and tools section panels. The sections live under separate content parents and share a
 * sibling order. That order, minus uiTopIndexMod, is the animal's UITopPanelIndex, which is sent
 * over the network and restored on load. RecalculateScrollRectContentHeight places the panel below
 * the work panel and sizes the viewport from the animal count and MAX_PETS. It runs after every
 * add or remove. LateUpdate keeps the back panel horizontally aligned with its parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITopPetPanelScript : MonoBehaviour
{
    [SerializeField]
    public GameObject PrefabUITopPetSectionMainPanel;
    [SerializeField]
    public Transform ContentUITopPetSectionMainPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionGeneralPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionGeneralPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionCombatPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionCombatPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionToolsPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionToolsPanel;


    [SerializeField]
    public RectTransform RectTransformContentScrollRect;
    [SerializeField]
    public RectTransform RectTransformContentScrollView;

    [SerializeField]
    public UIScrollRectVertical uiScrollRectVertical;

    [SerializeField]
    private RectTransform rectLineVertical;


    [SerializeField]
    public RectTransform RectTransformBackPanel;
    [SerializeField]
    public RectTransform RectTransformBackPanelParent;

    public const int MIN_PETS_ON = 5;

    public List<UITopPetSectionMainPanelScript> UITopPetSectionMainPanelScripts = new List<UITopPetSectionMainPanelScript>();
    /// <summary>
    /// Each section parent holds 2 children before the first pet row, so sibling index k means
    /// UITopPanelIndex k - 2.
    /// </summary>
    public int uiTopIndexMod = 2;

    /// <summary>
    /// Visible height of the pet area, set in RecalculateScrollRectContentHeight.
    /// </summary>
    public float SizeY;

    public void Init()
    {

    }

    public void DestroyAll()
    {
        foreach(UITopPetSectionMainPanelScript u in UITopPetSectionMainPanelScripts)
        {
            u.DestroyAll();
            // DestroyImmediate removes the objects at once rather than at frame end. The list is
            // cleared after the loop, not while it is being iterated.
            GameObject.DestroyImmediate(u.gameObject);
        }
        UITopPetSectionMainPanelScripts.Clear();
    }

    public UITopPetSectionMainPanelScript InitUITopPetSlotPanelScript(Animal animal)
    {
        // Only the main row is added to UITopPetSectionMainPanelScripts. The three section panels
        // are passed a null list, so they are reached only through the main row's references.
        UITopPetSectionMainPanelScript u = UITools.CreateAndLinkPanelPrefab<UITopPetSectionMainPanelScript>(this.PrefabUITopPetSectionMainPanel, this.ContentUITopPetSectionMainPanel, UITopPetSectionMainPanelScripts);
        UITopPetSectionGeneralPanelScript uNPC = UITools.CreateAndLinkPanelPrefab<UITopPetSectionGeneralPanelScript>(this.PrefabUITopNpcSectionGeneralPanel, this.ContentUITopNpcSectionGeneralPanel, null);
        UITopPetSectionCombatPanelScript uNPCCombat = UITools.CreateAndLinkPanelPrefab<UITopPetSectionCombatPanelScript>(this.PrefabUITopNpcSectionCombatPanel, ContentUITopNpcSectionCombatPanel, null);
        UITopPetSectionToolsPanelScript uNPCTools = UITools.CreateAndLinkPanelPrefab<UITopPetSectionToolsPanelScript>(this.PrefabUITopNpcSectionToolsPanel, ContentUITopNpcSectionToolsPanel, null);

        uNPC.gameObject.SetActive(true);
        uNPCCombat.gameObject.SetActive(true);
        uNPCTools.gameObject.SetActive(true);

        // The sections are linked first, then the animal is assigned.
        u.ReInit(uNPC, uNPCCombat, uNPCTools);
        u.ReInit(animal);

        RecalculateScrollRectContentHeight();

        return u;
    }

    /// <summary>
    /// Removes only the first row whose Animal matches. If no row matches, the list is unchanged
    /// but the height is still recalculated.
    /// </summary>
    public void RemoveAnimal(Animal animal)
    {
        for (int i = 0; i < UITopPetSectionMainPanelScripts.Count; i++)
        {
            if (UITopPetSectionMainPanelScripts[i].Animal == animal)
            {
                UITopPetSectionMainPanelScripts[i].gameObject.SetActive(false);
                GameObject.Destroy(UITopPetSectionMainPanelScripts[i].UITopPetSectionGeneralPanelScript.gameObject);
                GameObject.Destroy(UITopPetSectionMainPanelScripts[i].UITopPetSectionCombatPanelScript.gameObject);
                GameObject.Destroy(UITopPetSectionMainPanelScripts[i].UITopPetSectionToolsPanelScript.gameObject);
                GameObject.Destroy(UITopPetSectionMainPanelScripts[i].gameObject);
                // RemoveAt is followed by break, so shifted indices never affect the loop.
                UITopPetSectionMainPanelScripts.RemoveAt(i);
                break;
            }
        }

        RecalculateScrollRectContentHeight();
    }

    /// <summary>
    /// Rebuilds sibling order after a load. Animals with a saved UITopPanelIndex come first, in
    /// ascending order, followed by those with -1 in list order. Example: saved indices 3, -1 and 0
    /// give the order 0, 3, -1, placed at siblings 2, 3 and 4.
    /// </summary>
    public void TrySwitchPetsOnLoad()
    {
        List<UITopPetSectionMainPanelScript> sorted = new List<UITopPetSectionMainPanelScript>();
        for (int i = 0; i < UITopPetSectionMainPanelScripts.Count; i++)
        {
            if (UITopPetSectionMainPanelScripts[i].Animal.UITopPanelIndex != -1) sorted.Add(UITopPetSectionMainPanelScripts[i]);
        }
        sorted.Sort((UITopPetSectionMainPanelScript x, UITopPetSectionMainPanelScript y) => { return x.Animal.UITopPanelIndex.CompareTo(y.Animal.UITopPanelIndex); });

        for (int i = 0; i < UITopPetSectionMainPanelScripts.Count; i++)
        {
            if (UITopPetSectionMainPanelScripts[i].Animal.UITopPanelIndex == -1) sorted.Add(UITopPetSectionMainPanelScripts[i]);
        }

        for (int i = 0; i < sorted.Count; i++)
        {
            // Placing the rows in ascending slots one after another leaves them in sorted order.
            SwitchPet(sorted[i], i + uiTopIndexMod);
        }

        for (int i = 0; i < UITopPetSectionMainPanelScripts.Count; i++)
        {
            UITopPetSectionMainPanelScripts[i].ResetDebugTopIndex();
        }

        for (int i = 0; i < UITopPetSectionMainPanelScripts.Count; i++)
        {
            UITopPetSectionMainPanelScripts[i].ResetDebugTopIndex();
            UITopPetSectionMainPanelScripts[i].RecheckSwitchButtons();
        }
    }

    /// <summary>
    /// All three sections move to the same sibling index so their rows stay lined up across the
    /// columns.
    /// </summary>
    public void SwitchPet (UITopPetSectionMainPanelScript u, int index)
    {
        u.UITopPetSectionGeneralPanelScript.transform.SetSiblingIndex(index);
        u.UITopPetSectionCombatPanelScript.transform.SetSiblingIndex(index);
        u.UITopPetSectionToolsPanelScript.transform.SetSiblingIndex(index);
    }

    /// <summary>
    /// A value of -1 moves the pet up one row and 1 moves it down. It returns false at the top or
    /// bottom. Example: currentSibling 0 with value -1 returns false. Other values move nothing but
    /// still trigger the state update and return true.
    /// </summary>
    public bool TrySwitchPet(UITopPetSectionMainPanelScript u, int value)
    {
        int currentSibling = u.UITopPetSectionGeneralPanelScript.transform.GetSiblingIndex()- uiTopIndexMod;
        // count is the number of pet rows under the general parent, excluding the 2 leading
        // children.
        int count = u.UITopPetSectionGeneralPanelScript.transform.parent.childCount- uiTopIndexMod;

        if (value == -1)
        {
            if (currentSibling == 0) return false;
            SwitchPet(u, currentSibling - 1 + uiTopIndexMod);
        }

        if (value == 1)
        {
            if (currentSibling >= count - 1) return false;
            SwitchPet(u, currentSibling + 1+ uiTopIndexMod);
        }

        RecheckAndSendStateUpdate();

        return true;
    }

    public void RecheckAndSendStateUpdate()
    {
        for (int i = 0; i < UITopPetSectionMainPanelScripts.Count; i++)
        {
            // The general panel's sibling position is the source of truth for each animal's stored
            // index.
            UITopPetSectionMainPanelScripts[i].Animal.UITopPanelIndex = UITopPetSectionMainPanelScripts[i].UITopPetSectionGeneralPanelScript.transform.GetSiblingIndex() - uiTopIndexMod;
            UITopPetSectionMainPanelScripts[i].ResetDebugTopIndex();
            UITopPetSectionMainPanelScripts[i].RecheckSwitchButtons();
        }

        SendNTStateUpdateClient();
    }

    private void SendNTStateUpdateClient()
    {
        // Builds parallel arrays of network identity IDs and indices, filled in list order.
        NTS_StateUpdateUITopPanelIndices nts = new NTS_StateUpdateUITopPanelIndices
        {
            Type = 1,
            NTidentitdyIDsIDs = new int[UITopPetSectionMainPanelScripts.Count],
            UITopIndices = new int[UITopPetSectionMainPanelScripts.Count],
        };
        for (int i = 0; i < UITopPetSectionMainPanelScripts.Count; i++)
        {
            nts.NTidentitdyIDsIDs[i] = UITopPetSectionMainPanelScripts[i].Animal.NTIdentity.ID;
            nts.UITopIndices[i] = UITopPetSectionMainPanelScripts[i].Animal.UITopPanelIndex;
        }
        // The message is handed to the network state update controller for pet panel indices.
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateControllerUITopPanelIndicesPets.AddStateUpdate(0, nts);
    }

    public void NTStateUpdate(NTS_StateUpdateUITopPanelIndices nts)
    {
        // Applies received indices by position in the two arrays. IDs that resolve to no Animal
        // are skipped. The message only stores indices and does not reorder any panels.
        for (int i = 0; i < nts.NTidentitdyIDsIDs.Length; i++)
        {
            Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTidentitdyIDsIDs[i]);
            if (animal != null) animal.UITopPanelIndex = nts.UITopIndices[i];
        }
    }

    public void SetUITopPanelIndicesEnabled(bool isEnabled)
    {
        for (int i = 0; i < UITopPetSectionMainPanelScripts.Count; i++)
        {
            UITopPetSectionMainPanelScripts[i].EnableDebugTopIndex(isEnabled);
        }
    }

    /// <summary>
    /// Layout constants: a fixed top height of 3 plus 39 per visible pet row.
    /// </summary>
    public static float START_PANEL_HEIGHT = 3;
    public static float PANELHEIGHT = 39;

    public static int MAX_PETS = 5;

    [SerializeField]
    public RectTransform RectTransformPanelThis;

    public void RecalculateScrollRectContentHeight()
    {
        // MAX_PETS must be updated before SizeY uses it.
        ReCalculateMaxPets();

        // The panel is anchored just under the work panel, 1 unit above its bottom edge.
        RectTransformPanelThis.anchoredPosition = new Vector2(this.RectTransformPanelThis.anchoredPosition.x, -MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.SizeY+1);
        ResetPanelVisible();

        // Example: 7 animals with MAX_PETS 5 gives 3 + 39 * 5 = 198.
        SizeY = START_PANEL_HEIGHT + PANELHEIGHT * Mathf.Clamp(NpcManager.AnimalsMainPlayer.Count, 0, MAX_PETS);

        var ContentScrollRectNew = this.RectTransformContentScrollRect.sizeDelta;
        // The content height is not clamped (39 per animal), so the scroll area holds every row
        // while the viewport shows at most MAX_PETS.
        ContentScrollRectNew.y = PANELHEIGHT * NpcManager.AnimalsMainPlayer.Count;
        this.RectTransformContentScrollRect.sizeDelta = ContentScrollRectNew;
        rectLineVertical.sizeDelta = new Vector2(rectLineVertical.sizeDelta.x, SizeY);
        RectTransformContentScrollView.sizeDelta = new Vector2(RectTransformContentScrollView.sizeDelta.x, SizeY);

        // Called after resizing so the scroll content is clamped to the new sizes.
        uiScrollRectVertical.ClampContent();
    }

    public void SetPetSelected(Animal animal)
    {
        foreach (UITopPetSectionMainPanelScript u in UITopPetSectionMainPanelScripts)
        {
            u.SetIsSelected(false);
        }

        // The selection is cleared first, so a null animal leaves every row unselected.
        if (animal != null && animal.UITopPetSectionMainPanelScript != null) animal.UITopPetSectionMainPanelScript.SetIsSelected(true);
    }

    public void SetPetMultiSelected(List<Creature> creatures)
    {
        foreach (UITopPetSectionMainPanelScript u in UITopPetSectionMainPanelScripts)
        {
            u.SetIsSelected(false);
        }

        foreach (Creature c in creatures) 
        {
            Animal animal = c as Animal;
            // Creatures that are not an Animal, or have no main row, are ignored.
            if (animal != null && animal.UITopPetSectionMainPanelScript != null) animal.UITopPetSectionMainPanelScript.SetIsSelected(true);
        }
    }

    [SerializeField]
    private float XBorderFactor = -2045;
    public void LateUpdate()
    {
        // Skipped until the main scene reports loaded.
        if (!MainManager.IS_MAIN_LOADED) return;
        float dx = XBorderFactor;
        Vector2 got = RectTransformBackPanel.anchoredPosition;
        got.x = RectTransformBackPanelParent.position.x;
        got.x /= Screen.width;
        got.x *= UIIconsOverviewPanel.ICON_RECT.rect.width;
        // Maps the parent's screen x into ICON_RECT width units and offsets it. Example: width
        // 1920, parent x 960, screen width 1920 gives 960 - 2045 - 0 = -1085.
        got.x += dx - (UIIconsOverviewPanel.ICON_RECT.rect.width - 1920);
        RectTransformBackPanel.anchoredPosition = got;
    }

    public void SetModeNull()
    {
    }

    /// <summary>
    /// With 12 or more player NPCs the limit is 5. With fewer, the unused height of (12 - count)
    /// work-panel rows is converted into whole pet rows of 39 and added to 5.
    /// </summary>
    private void ReCalculateMaxPets()
    {
        if (NpcManager.NpcsMainPlayer.Count >= 12)
        {
            MAX_PETS = 5;
        }
        else
        {
            float f = (12 - NpcManager.NpcsMainPlayer.Count) * UITopWorkPanelScript.PANELHEIGHT;
            int i = (int)(f / PANELHEIGHT);
            MAX_PETS = 5 + i;
        }
    }

    private void ResetPanelVisible()
    {
        // The panel moves to x 500 when the overview mode is OFF or there are no animals, and to x
        // 0 otherwise.
        if (Settings.PET_C_OVERVIEW_MODE == Settings.PET_OVERVIEW_MODE.OFF || NpcManager.AnimalsMainPlayer.Count == 0)
        {
            RectTransformPanelThis.anchoredPosition = new Vector2(500, this.RectTransformPanelThis.anchoredPosition.y);
        }
        else
        {
            RectTransformPanelThis.anchoredPosition = new Vector2(0, this.RectTransformPanelThis.anchoredPosition.y);
        }
    }

    public void ResetOnOverViewModeChange()
    {
        ResetPanelVisible();
    }
}
