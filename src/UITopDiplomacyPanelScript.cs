/*
 * Runs the diplomacy overview: a pooled list of faction rows split into three sections, next to
 * UITopDiplomacyFactionInfoPanelScript. ReInit rebuilds the rows from AIFactionManager in SortID
 * order, and row clicks and the TryOpenFactionInfo overloads change the faction shown in the info
 * panel. After each such change, SetFactionSlotSelected marks the row whose controller matches the
 * info panel. Opening factions from elsewhere also starts a timed highlight. LateUpdate advances
 * it through a cooldown timer and an animation curve into HighLightValue, which rows read back
 * while highlighted.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITopDiplomacyPanelScript : MonoBehaviour
{
    [SerializeField] public UIShiftHider uiShiftHider = default;

    [SerializeField] private GameObject prefabFactionSlot = default;
    [SerializeField] private Transform parentFactionSlotsPlayer = default;
    [SerializeField] private Transform parentFactionSlotsFaction = default;
    [SerializeField] private Transform parentFactionSlotsGeneral = default;
    [SerializeField] public UITopDiplomacyFactionInfoPanelScript UITopDiplomacyFactionInfoPanelScript = default;
    /// <summary>
    /// One pool for rows of all three sections; rows are moved between parents as needed.
    /// </summary>
    private List<UITopDiplomacyFactionSlotPanelScript> uiFactionSlotsPlayer = new List<UITopDiplomacyFactionSlotPanelScript>();
    private List<AIFactionController> aiFactionControllersSorted = new List<AIFactionController>();

    /// <summary>
    /// Set by ResetAfterGameStarted and used up by the next ReInit to open the main owner's own
    /// faction.
    /// </summary>
    private bool isInitNewGame;
    [SerializeField] private AnimationCurve animationCurveHighLighting = default;
    [SerializeField] private SyncTimerCoolDown syncTimerHighLight = new SyncTimerCoolDown(4f);
    /// <summary>
    /// Curve output, used by highlighted rows as their blend factor.
    /// </summary>
    public float HighLightValue = 0f;
    /// <summary>
    /// Rows currently highlighted; empty means no highlight is running.
    /// </summary>
    private List<UITopDiplomacyFactionSlotPanelScript> uiEntriesHighLight = new List<UITopDiplomacyFactionSlotPanelScript>();

    public void Init()
    {
        if (prefabFactionSlot != null)
        {
            prefabFactionSlot.gameObject.SetActive(false);
        }

        UITopDiplomacyFactionInfoPanelScript.Init();
    }

    /// <summary>
    /// Both overloads forward to the info panel and then refresh the texts of every visible row.
    /// </summary>
    public void TryReInitOpen(int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        UITopDiplomacyFactionInfoPanelScript.TryReInitOpen(aiPlayerIDTo, aiPlayerIDFrom);
        UpdateSlotsOnReInitOpen();
    }

    public void TryReInitOpen(AIFactionController aiFactionController)
    {
        UITopDiplomacyFactionInfoPanelScript.TryReInitOpen(aiFactionController);
        UpdateSlotsOnReInitOpen();
    }


    public void ResetAfterGameStarted()
    {
        isInitNewGame = true;
    }
    /// <summary>
    /// Slots are pooled in one list across the three parents, and SetParent moves reused slots when a
    /// faction changes category.
    /// </summary>
    public void ReInit()
    {
        // Every row is hidden first; only rows that receive a faction below are shown again.
        foreach (UITopDiplomacyFactionSlotPanelScript u in uiFactionSlotsPlayer)
            u.gameObject.SetActive(false);

        aiFactionControllersSorted.Clear();
        foreach (KeyValuePair<string, AIFactionController> kvp in AIFactionManager.AIFactionControllers)
        {
            // Factions without an AIPlayer get no row, which also keeps the AIPlayer reads below
            // from failing.
            if (kvp.Value.AIPlayer == null)
                continue;
            aiFactionControllersSorted.Add(kvp.Value);
        }


        // Rows are taken in SortID order by a single counter across all three sections. For
        // example, sorted factions A (AIPLAYER), B (GENERAL), C (FACTION) get row 0 under the
        // player parent, row 1 under the general parent and row 2 under the faction parent.
        // Factions of any other type get no row and use no index.
        aiFactionControllersSorted.Sort((x, y) => { return x.AIFactionInfoContainer.AIFactionInfoGeneral.SortID.CompareTo(y.AIFactionInfoContainer.AIFactionInfoGeneral.SortID); });

        int count = 0;
        foreach (AIFactionController f in aiFactionControllersSorted)
        {
            // AIPLAYER, FACTION and GENERAL factions each get slots under their own parent. Unused
            // pooled slots stay hidden from the loop above.
            if (f.AIPlayer.AIPlayerFactionInfo.FactionType == AIFactionManager.FACTION_TYPE.AIPLAYER)
            {
                UITopDiplomacyFactionSlotPanelScript uit = uiFactionSlotsPlayer.Count > count ? uiFactionSlotsPlayer[count] :  UITools.CreateAndLinkPanelPrefab(prefabFactionSlot, parentFactionSlotsPlayer, uiFactionSlotsPlayer);
                uit.transform.SetParent(parentFactionSlotsPlayer);
                uit.gameObject.SetActive(true);
                uit.ReInit(f);
                count++;
            }
            else if (f.AIPlayer.AIPlayerFactionInfo.FactionType == AIFactionManager.FACTION_TYPE.FACTION)
            {
                UITopDiplomacyFactionSlotPanelScript uit = uiFactionSlotsPlayer.Count > count ? uiFactionSlotsPlayer[count] :  UITools.CreateAndLinkPanelPrefab(prefabFactionSlot, parentFactionSlotsFaction, uiFactionSlotsPlayer);
                uit.transform.SetParent(parentFactionSlotsFaction);
                uit.gameObject.SetActive(true);
                uit.ReInit(f);
                count++;
            }
            else if (f.AIPlayer.AIPlayerFactionInfo.FactionType == AIFactionManager.FACTION_TYPE.GENERAL)
            {
                UITopDiplomacyFactionSlotPanelScript uit = uiFactionSlotsPlayer.Count > count ? uiFactionSlotsPlayer[count] :  UITools.CreateAndLinkPanelPrefab(prefabFactionSlot, parentFactionSlotsGeneral, uiFactionSlotsPlayer);
                uit.transform.SetParent(parentFactionSlotsGeneral);
                uit.gameObject.SetActive(true);
                uit.ReInit(f);
                count++;
            }
        }
        SetFactionSlotSelected();

        // The flag is cleared before the lookup, so a missing main-owner faction does not cause a
        // retry on the next ReInit.
        if (isInitNewGame == true)
        {
            isInitNewGame = false;
            AIFactionController fc = AIFactionManager.GetAIFactionControllerByAIPlayerID(NTSettings.MAIN_OWNER_ID);
            if (fc == null)
                return;
            UITopDiplomacyFactionInfoPanelScript.ReInit(fc);
            SetFactionSlotSelected();
        }
    }


    private void SetFactionSlotSelected()
    {
        foreach (UITopDiplomacyFactionSlotPanelScript u in uiFactionSlotsPlayer)
            u.SetSelected(UITopDiplomacyFactionInfoPanelScript.AIFactionController == u.AIFactionController);
    }

    /// <summary>
    /// Re-runs ReInit on visible rows only, refreshing status and mood after the info panel
    /// changed.
    /// </summary>
    private void UpdateSlotsOnReInitOpen()
    {
        foreach (UITopDiplomacyFactionSlotPanelScript u in uiFactionSlotsPlayer)
        {
            if (u.gameObject.activeSelf == false)
                continue;
            u.ReInit(u.AIFactionController);
        }
    }


    /// <summary>
    /// Only active rows are searched, since hidden rows may still hold old controllers. Returns the
    /// first match or null.
    /// </summary>
    private UITopDiplomacyFactionSlotPanelScript GetUITopDiplomacyFactionSlotPanelScriptByID(int id)
    {
        foreach (UITopDiplomacyFactionSlotPanelScript u in uiFactionSlotsPlayer)
            if (u.gameObject.activeSelf && u.AIFactionController.AIPlayer.OwnerID == id)
                return u;
        return null;
    }


    /// <summary>
    /// Does work only while a highlight is running. Each frame advances the timer, maps its 0–1
    /// progress through the curve and recolors the highlighted rows. When the timer reports done,
    /// StopHighLight ends the highlight.
    /// </summary>
    private void LateUpdate()
    {
        if (uiEntriesHighLight.Count > 0)
        {
            syncTimerHighLight.UpdateAsync();
            HighLightValue = animationCurveHighLighting.Evaluate(syncTimerHighLight.GetValue01());
            foreach (UITopDiplomacyFactionSlotPanelScript u in uiEntriesHighLight)
                u.UpdateFromHighLight();
            if (syncTimerHighLight.Check())
                StopHighLight();
        }
    }

    public bool IsUITopDiplomacyFactionSlotPanelScriptHighLighted(UITopDiplomacyFactionSlotPanelScript u)
    {
        return uiEntriesHighLight.Count > 0 && uiEntriesHighLight.Contains(u);
    }

    /// <summary>
    /// The list is cleared before the rows recolor, so they no longer see themselves as highlighted
    /// and go back to selection or hover colors.
    /// </summary>
    private void StopHighLight()
    {
        uiEntriesHighLight.Clear();
        syncTimerHighLight.SetMin();
        HighLightValue = 0f;
        foreach (UITopDiplomacyFactionSlotPanelScript u in uiFactionSlotsPlayer)
            u.UpdateSelected();
    }

    /// <summary>
    /// Replaces any running highlight instead of adding to it. A faction without a visible row is
    /// left out.
    /// </summary>
    private void AddToHighLight(AIFactionController aiFactionController)
    {
        StopHighLight();
        UITopDiplomacyFactionSlotPanelScript u = GetUITopDiplomacyFactionSlotPanelScriptByID(aiFactionController.AIPlayer.OwnerID);
        if (u != null)
            uiEntriesHighLight.Add(u);
    }

    private void AddToHighLight(List<AIFactionController> aiFactionControllers)
    {
        StopHighLight();
        foreach (AIFactionController au in aiFactionControllers)
        {
            UITopDiplomacyFactionSlotPanelScript u = GetUITopDiplomacyFactionSlotPanelScriptByID(au.AIPlayer.OwnerID);
            if (u != null)
                uiEntriesHighLight.Add(u);
        }
    }

    public void TryOpenFactionInfo(int aiPlayerIDTo)
    {
        AIFactionController aiFactionController = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiPlayerIDTo);
        TryOpenFactionInfo(aiFactionController);
    }

    /// <summary>
    /// Null is ignored. The info panel changes first so the selection sync and the highlight
    /// reflect the new faction.
    /// </summary>
    public void TryOpenFactionInfo(AIFactionController aiFactionController)
    {
        if (aiFactionController == null)
            return;
        UITopDiplomacyFactionInfoPanelScript.ReInit(aiFactionController);
        SetFactionSlotSelected();

        syncTimerHighLight.SetMin();
        AddToHighLight(aiFactionController);
    }

    /// <summary>
    /// IDs with no controller are dropped, e.g. [3, 99, 5] with no faction for 99 opens two
    /// factions.
    /// </summary>
    public void TryOpenFactionInfo(List<int> aiPlayerIDTo)
    {
        List<AIFactionController> aifactionControllers = new List<AIFactionController>();
        foreach (int i in aiPlayerIDTo)
        {
            AIFactionController aiFactionController = AIFactionManager.GetAIFactionControllerByAIPlayerID(i);
            if (aiFactionController != null)
                aifactionControllers.Add(aiFactionController);
        }
        TryOpenFactionInfo(aifactionControllers);
    }


    /// <summary>
    /// The first controller is shown in the info panel, and all of them are highlighted.
    /// </summary>
    public void TryOpenFactionInfo(List<AIFactionController> aiFactionControllers)
    {
        if (aiFactionControllers == null || aiFactionControllers.Count == 0)
            return;
        UITopDiplomacyFactionInfoPanelScript.ReInit(aiFactionControllers[0]);
        SetFactionSlotSelected();

        syncTimerHighLight.SetMin();
        AddToHighLight(aiFactionControllers);
    }

    /// <summary>
    /// Row clicks change the info panel and selection without starting a highlight.
    /// </summary>
    public void ButtonActionFactionSlot(AIFactionController aiFactionController)
    {
        UITopDiplomacyFactionInfoPanelScript.ReInit(aiFactionController);
        SetFactionSlotSelected();
        AudioKeys.Play("aui_ui_click00");
    }


    public void ButtonActionClose()
    {
        MainManager.UIManager.UITopMainPanelScript.ButtonActionCloseAll();
        AudioKeys.Play("aui_ui_click00");
    }


    /// <summary>
    /// Visibility is delegated to uiShiftHider.
    /// </summary>
    public void SetActive(bool isActive)
    {
        uiShiftHider.SetActive(isActive);
    }

}
