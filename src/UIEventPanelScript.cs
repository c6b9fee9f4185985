/*
 * Keeps the stack of event slots, newest at index 0, each linked to its newer neighbour (Prev) and
 * older one (Last) so that slots place themselves relative to each other. Spawning clones the
 * hidden template, links it at the front and lays out every slot at once. Each frame the list is
 * walked front to back, and slots that report themselves dead are unlinked and destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEventPanelScript : MonoBehaviour
{
    /// <summary>
    /// Defaults to 0, and the newest slot, which has no Prev, is placed at this x.
    /// </summary>
    public static float XSTART;
    public static float XDIST = 70f;
    public static float YSTART = 20f;
    public static float YDIST = -68f;

    [SerializeField]
    public UIEventInfoPanelScript UIEventInfoPanelScript;
    [SerializeField]
    public GameObject PrefabUIEventSlotPanelAnimalAttack;

    public List<UIEventSlotPanelScript> UIEventSlotPanelScripts = new List<UIEventSlotPanelScript>();

    public UIEventPanelScript()
    {
    }

    public void Init()
    {
        // Hiding the template keeps it from showing; each clone is made active again on spawn.
        this.PrefabUIEventSlotPanelAnimalAttack.gameObject.SetActive(false);
        this.UIEventInfoPanelScript.Init();
    }

    public void DestroyAll()
    {
        foreach (UIEventSlotPanelScript UIEventSlotPanelScript_ in this.UIEventSlotPanelScripts)
        {
            // Unlike the per-frame cull, this removes slots at once and skips their shift-out.
            UnityEngine.Object.DestroyImmediate(UIEventSlotPanelScript_.gameObject);
        }
        this.UIEventSlotPanelScripts.Clear();

        this.UIEventInfoPanelScript.SetNull();
    }

    public UIEventSlotPanelScript SpawnEventSlotPanelScript(bool removed = false)
    {
        UIEventSlotPanelScript UIEventSlotPanelScript_ = UnityEngine.Object.Instantiate<GameObject>(this.PrefabUIEventSlotPanelAnimalAttack, base.transform).GetComponent<UIEventSlotPanelScript>();
        UIEventSlotPanelScript_.gameObject.SetActive(true);
        // With removed set, the new slot starts out not shifting in.
        UIEventSlotPanelScript_.SetShiftIn(!removed);

        if (this.UIEventSlotPanelScripts.Count == 0)
        {
            this.UIEventSlotPanelScripts.Add(UIEventSlotPanelScript_);
        }
        else
        {
            this.UIEventSlotPanelScripts[0].PrevUIEventSlotPanelScript = UIEventSlotPanelScript_;
            UIEventSlotPanelScript_.LastUIEventSlotPanelScript = this.UIEventSlotPanelScripts[0];

            this.UIEventSlotPanelScripts.Insert(0, UIEventSlotPanelScript_);
        }

        // Lays out every slot, the new one included, now rather than on the next frame.
        this.Update();
        UIEventSlotPanelScript_.ReInit();

        return UIEventSlotPanelScript_;
    }

    private void Update()
    {
        // Front-to-back order matters: each slot reads its Prev's position, and Prev sits at a
        // lower index, so it has already moved this frame.
        for (int i = 0; i < this.UIEventSlotPanelScripts.Count; i++)
        {
            UIEventSlotPanelScript UIEventSlotPanelScript_ = this.UIEventSlotPanelScripts[i];
            UIEventSlotPanelScript_.UpdateUIEventSlotPanelScript();

            if (this.UIEventSlotPanelScripts[i].IsDead())
            {
                if (UIEventSlotPanelScript_.LastUIEventSlotPanelScript != null)
                {
                    UIEventSlotPanelScript_.LastUIEventSlotPanelScript.PrevUIEventSlotPanelScript = UIEventSlotPanelScript_.PrevUIEventSlotPanelScript;
                }
                if (UIEventSlotPanelScript_.PrevUIEventSlotPanelScript != null)
                {
                    UIEventSlotPanelScript_.PrevUIEventSlotPanelScript.LastUIEventSlotPanelScript = UIEventSlotPanelScript_.LastUIEventSlotPanelScript;
                }

                UIEventSlotPanelScript_.AIEvent = null;
                UnityEngine.Object.Destroy(UIEventSlotPanelScript_.gameObject);
                // The i-- keeps the loop on this index, which now holds the next slot.
                this.UIEventSlotPanelScripts.RemoveAt(i--);
            }
        }

        this.UIEventInfoPanelScript.UpdateInfoPanel();
    }

    public void RemoveUIEventSlotPanelScript(UIEventSlotPanelScript uiEventSlotPanelScript)
    {
        // This only starts the shift-out, and without SetDestroyed, IsDead stays false, so the
        // slot stays in the list.
        uiEventSlotPanelScript.SetShiftIn(false);
    }

    public void DestroyUIEventSlotPanelScript(UIEventSlotPanelScript uiEventSlotPanelScript)
    {
        uiEventSlotPanelScript.SetShiftIn(false);
        uiEventSlotPanelScript.SetDestroyed();
    }
}
