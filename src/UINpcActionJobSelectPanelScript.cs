/*
 * Floating job selection list placed over a creature on screen. UpdateFromJobInfos and
 * UpdateFromJobInfosSquad fill pooled slot rows from a list, then size the border to the slot
 * layout. The squad variant passes each entry's Index to the slot, and the plain one passes -1.
 * While active, UpdatePosition projects a world point onto the screen, and SetActive turns this on
 * or parks the panel off screen. ButtonActionSelectJob hands the creature, the slot's job info and
 * an index to NpcJobManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINpcActionJobSelectPanelScript : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private GameObject prefabSlot;

    [SerializeField]
    private Transform parentSlots;

    [SerializeField]
    private RectTransform rectTransformSlots;

    [SerializeField]
    private RectTransform rectTransformSlotsBorder;

    public Creature Creature;

    [SerializeField]
    public UINpcFaceSetPanelScript UINpcFaceSetPanelScript;

    /// <summary>
    /// Count from the previous update. A change hides every slot before the needed ones are shown
    /// again.
    /// </summary>
    private int lastCount = 0;

    [SerializeField]
    private List<UINpcActionJobSelectSlotPanelScript> uiNpcActionJobSelectSlotPanelScripts = new List<UINpcActionJobSelectSlotPanelScript>();

    /// <summary>
    /// Gates UpdatePosition only and is separate from the GameObject's active state.
    /// </summary>
    private bool IsActive;

    public void ReInit(Creature creature)
    {
        Creature = creature;
    }

    public void UpdateFromJobInfos(List<JobSelectInfo> jobSelectInfos)
    {
        // Grows the pool until it has at least one slot per entry, and activates each new slot.
        while (jobSelectInfos.Count > uiNpcActionJobSelectSlotPanelScripts.Count)
        {
            UINpcActionJobSelectSlotPanelScript uiNpcActionJobSelectSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UINpcActionJobSelectSlotPanelScript>(prefabSlot, parentSlots, uiNpcActionJobSelectSlotPanelScripts);
            uiNpcActionJobSelectSlotPanelScript.gameObject.SetActive(true);
        }

        // For example, going from 5 entries to 3 hides all slots, reshows the first three, and
        // leaves the last two hidden. With an unchanged count, active states stay as they were.
        if (lastCount != jobSelectInfos.Count)
        {
            foreach (UINpcActionJobSelectSlotPanelScript uiNpcActionJobSelectSlotPanelScript in uiNpcActionJobSelectSlotPanelScripts)
            {
                uiNpcActionJobSelectSlotPanelScript.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < uiNpcActionJobSelectSlotPanelScripts.Count && i < jobSelectInfos.Count; i++)
        {
            if (lastCount != jobSelectInfos.Count)
            {
                uiNpcActionJobSelectSlotPanelScripts[i].gameObject.SetActive(true);
            }
            // -1 is passed as the index for plain job entries. The squad variant passes each
            // entry's Index instead.
            uiNpcActionJobSelectSlotPanelScripts[i].ReInit(jobSelectInfos[i], -1);
        }

        lastCount = jobSelectInfos.Count;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);

        // After the slots are rebuilt, the border copies their size and is rebuilt itself.
        rectTransformSlotsBorder.sizeDelta = rectTransformSlots.sizeDelta;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlotsBorder);
    }

    public void UpdateFromJobInfosSquad(List<JobSelectInfoSquad> jobSelectInfosSquad)
    {
        while (jobSelectInfosSquad.Count > uiNpcActionJobSelectSlotPanelScripts.Count)
        {
            UINpcActionJobSelectSlotPanelScript uiNpcActionJobSelectSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UINpcActionJobSelectSlotPanelScript>(prefabSlot, parentSlots, uiNpcActionJobSelectSlotPanelScripts);
            uiNpcActionJobSelectSlotPanelScript.gameObject.SetActive(true);
        }

        if (lastCount != jobSelectInfosSquad.Count)
        {
            foreach (UINpcActionJobSelectSlotPanelScript uiNpcActionJobSelectSlotPanelScript in uiNpcActionJobSelectSlotPanelScripts)
            {
                uiNpcActionJobSelectSlotPanelScript.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < uiNpcActionJobSelectSlotPanelScripts.Count && i < jobSelectInfosSquad.Count; i++)
        {
            if (lastCount != jobSelectInfosSquad.Count)
            {
                uiNpcActionJobSelectSlotPanelScripts[i].gameObject.SetActive(true);
            }
            uiNpcActionJobSelectSlotPanelScripts[i].ReInit(jobSelectInfosSquad[i].JobSelectInfoMain, jobSelectInfosSquad[i].Index);
        }

        lastCount = jobSelectInfosSquad.Count;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);

        rectTransformSlotsBorder.sizeDelta = rectTransformSlots.sizeDelta;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlotsBorder);
    }

    public void UpdatePosition(Vector3 position)
    {
        if (!IsActive)
        {
            return;
        }
        // A screen point with z at or below zero lies behind the camera, so the panel is
        // deactivated, though its position is still written.
        Vector3 screenPoint = MainManager.MainCamera.Camera.WorldToScreenPoint(position);
        gameObject.SetActive(screenPoint.z > 0);
        screenPoint = UIIconsOverviewPanel.GetRightOnScreenPosition(screenPoint);
        rectTransform.anchoredPosition = screenPoint;
    }

    public void ButtonActionSelectJob(UINpcActionJobSelectSlotPanelScript uiNpcActionJobSelectSlotPanelScript, int index)
    {
        MainManager.NpcJobManager.SelectNpcJobFromUI(Creature, uiNpcActionJobSelectSlotPanelScript.JobSelectInfo, index);
    }

    public void SetActive(bool isActive)
    {
        IsActive = isActive;

        if (IsActive)
        {
            AudioKeys.Play("aui_ingame_colonist_select");
        }

        if (!IsActive)
        {
            // When inactive, the panel is parked at (5000, 5000) rather than deactivated.
            rectTransform.anchoredPosition = new Vector2(5000, 5000);
        }
    }
}
