/*
 * Creates, positions and destroys the screen-space panels that float over NPCs, creatures,
 * players, items, terrain jobs, build components and minerals. Each kind of panel has a prefab, a
 * parent transform and a list: the Create methods pass all three to
 * UITools.CreateAndLinkPanelPrefab, and the Destroy methods remove a panel from its list and
 * destroy it. DestroyAll tears every kind down at once. After a scene has loaded, each LateUpdate
 * walks the lists and projects world positions through the main camera. It hides panels that are
 * behind the camera or switched off by Settings through their CanvasGroup alpha, and moves the
 * rest by converting pixels into the size of this object's RectTransform. Init must run first
 * because that conversion reads the static ICON_RECT it stores, and some kinds also get
 * distance-based height, scale, fade, draw order, or a blink alpha driven by one shared timer.
 */
using UnityEngine;

using UnityEngine.UI;

using System;


using System.Collections.Generic;




// This class is attached to the Icon Overview Panel.

// It manages all creation / destruction and location setting for all name tags, icons and other user interface elements

public class UIIconsOverviewPanel : MonoBehaviour

{



    /// <summary>
    /// Set by Init to this object's RectTransform and read by the static GetRightOnScreenPosition.
    /// It stays null until Init has run, so every positioning call depends on Init having been
    /// called first.
    /// </summary>
    public static RectTransform ICON_RECT = null;



    /// <summary>
    /// Sprites assigned in the Inspector; each job kind has a plain and an OtherPlayer variant.
    /// </summary>
    [SerializeField]

    public Sprite SpriteTerrainJobCutTree;

    [SerializeField]

    public Sprite SpriteTerrainJobCutTreeOtherPlayer;

    [SerializeField]

    public Sprite SpriteTerrainJobCutPlant;

    [SerializeField]

    public Sprite SpriteTerrainJobCutPlantOtherPlayer;

    [SerializeField]

    public Sprite SpriteTerrainJobHuntAnimal;

    [SerializeField]

    public Sprite SpriteTerrainJobHuntAnimalOtherPlayer;



    /// <summary>
    /// Prefabs cloned by the Create methods. Each is handed to UITools.CreateAndLinkPanelPrefab
    /// together with one of the parent transforms below and one of the lists, so the prefab, parent
    /// and list of a panel kind have to stay matched.
    /// </summary>
    [SerializeField]

    public GameObject PrefabNpcNamePanel;

    [SerializeField]

    public GameObject PrefabNpcAssignedPanel;


    [SerializeField]

    public GameObject PrefabTerrainJobIcon00;

    [SerializeField]

    public GameObject PrefabIconItemCountPanel;

    [SerializeField]

    public GameObject PrefabIconHealthPanel;

    [SerializeField]

    public GameObject PrefabIconHealthPanelPet;

    [SerializeField]

    public GameObject PrefabIconFuelRequiredPanel;

    [SerializeField]

    public GameObject PrefabNTPlayerNamePanel;

    [SerializeField]

    public GameObject PrefabIconMineralResourceInfoPanel;

    [SerializeField]

    public GameObject PrefabIconBuildComponentAimingPanel;

    [SerializeField]

    public GameObject PrefabIconQuestItemPanel;

    [SerializeField]

    public GameObject PrefabIconDebugPanel;



    /// <summary>
    /// Parents under which new panels are placed. Some are shared: NPC name and NPC assigned panels
    /// both go under ParentNpcNamePanels, and health, pet health and fuel panels all go under
    /// ParentIconHealthPanels, so sibling order under a shared parent mixes kinds.
    /// </summary>
    [SerializeField]

    public Transform ParentNpcNamePanels;

    [SerializeField]

    public Transform ParenterrainJobIcons;

    [SerializeField]

    public Transform ParenItemCountPanels;

    [SerializeField]

    public Transform ParentIconHealthPanels;

    [SerializeField]

    public Transform ParentNTPlayerNamePanels;

    [SerializeField]

    public Transform ParentIconMineralResourceInfoPanels;

    [SerializeField]

    public Transform ParentIconBuildComponentAimingPanel;

    [SerializeField]

    public Transform ParentIconQuestItemPanel;

    [SerializeField]

    public Transform ParentIconBuildDebugPanel;



    /// <summary>
    /// The single selection panel, present from the start. LateUpdate repositions it, the
    /// Set...Selected methods retarget it, and DestroyAll switches it off, but it is never created
    /// or destroyed here.
    /// </summary>
    [SerializeField]

    public UIIconBuildComonentSelectedPanelScript UIIconBuildComonentSelectedPanelScript;



    /// <summary>
    /// One list of live panels per kind. The Create method of a kind hands its list to UITools, the
    /// matching Destroy method removes from it, LateUpdate walks it every frame and DestroyAll
    /// empties it. Pet health panels share UIIconHealthPanelScripts with ordinary health panels.
    /// </summary>
    public List<UIIconNpcNamePanelScript> UIIconNpcNamePanelScripts = new List<UIIconNpcNamePanelScript>();

    public List<UIIconNpcAssignedPanelScript> UIIconNpcAssignedPanelScripts = new List<UIIconNpcAssignedPanelScript>();

    public List<UIIconTerrainJobPanelScript> UIIconTerrainJobPanelScripts = new List<UIIconTerrainJobPanelScript>();

    public List<UIIconItemCountPanelScript> UIIconItemCountPanelScripts = new List<UIIconItemCountPanelScript>();

    public List<UIIconHealthPanelScript> UIIconHealthPanelScripts = new List<UIIconHealthPanelScript>();

    public List<UIIconFuelRequiredPanelScript> UIIconFuelRequiredPanelScripts = new List<UIIconFuelRequiredPanelScript>();

    public List<UIIconNTPlayerNamePanelScript> UIIconNTPlayerNamePanelScripts = new List<UIIconNTPlayerNamePanelScript>();

    public List<UIIconMineralResourceInfoPanelScript> uiIconMineralResourceInfoPanelScripts = new List<UIIconMineralResourceInfoPanelScript>();

    public List<UIIconBuildComponentAimingPanelScript> uiBuildComponentAimingPanelScripts = new List<UIIconBuildComponentAimingPanelScript>();

    public List<UIIconQuestItemPanelScript> UIIconQuestItemPanelScripts = new List<UIIconQuestItemPanelScript>();

    public List<UIIconDebugPanelScript> uiDebugPanelScripts = new List<UIIconDebugPanelScript>();



    /// <summary>
    /// Must run before the first LateUpdate or any call to GetRightOnScreenPosition, since both
    /// read ICON_RECT.
    /// </summary>
    public void Init()
    {
        ICON_RECT = GetComponent<RectTransform>();
    }


    public UIIconDebugPanelScript CreateUIDebugPanel()
    {
        // A new debug panel is only moved by LateUpdate while its IsActive is true.
        UIIconDebugPanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconDebugPanelScript>(PrefabIconDebugPanel, ParentIconBuildDebugPanel, uiDebugPanelScripts);
        
        return newScript;
    }

    public void DestroyUIDebugPanel(UIIconDebugPanelScript u)
    {
        // Removing from the list before destroying keeps LateUpdate from visiting the panel again.
        // The argument must not be null, because its gameObject is read.
        uiDebugPanelScripts.Remove(u);
        GameObject.Destroy(u.gameObject);
    }

    /// <summary>
    /// Applies isEnabled to every debug panel in the list. It sets both the IsActive flag that
    /// LateUpdate checks and the active state of the GameObject.
    /// </summary>
    public void SetDebugPanelsEnabled(int id, bool isEnabled)
    {
        foreach (UIIconDebugPanelScript u in uiDebugPanelScripts)
        {
            u.IsActive = isEnabled;
            u.gameObject.SetActive(u.IsActive);
        }
    }

    // create panel above npc
    public UIIconNpcNamePanelScript CreateUINpcNamePanel(Npc npc)
    {
        // LateUpdate reads LinkedNpc.transform of every name panel while sorting, and
        // DestroyUINpcNamePanel matches on LinkedNpc. The returned panel therefore needs its
        // LinkedNpc set before the next LateUpdate.
        UIIconNpcNamePanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconNpcNamePanelScript>(PrefabNpcNamePanel, ParentNpcNamePanels, UIIconNpcNamePanelScripts);
        
        return newScript;
    }

    // destroy panel above npc
    public void DestroyUINpcNamePanel(Npc npc)
    {
        // Linear search by LinkedNpc. Only the first matching panel is destroyed, and nothing
        // happens if no panel matches.
        for (int i = 0; i < UIIconNpcNamePanelScripts.Count; i++)
        {
            if (UIIconNpcNamePanelScripts[i].LinkedNpc == npc)
            {
                GameObject.Destroy(UIIconNpcNamePanelScripts[i].gameObject);
                // Returning right after RemoveAt means the shifted indices are never visited.
                UIIconNpcNamePanelScripts.RemoveAt(i);
                return;
            }
        }
    }

    // create panel above npc that is takeing orders from player
    public UIIconNpcAssignedPanelScript CreateUINpcAssignedPanel()
    {
        // Shares ParentNpcNamePanels with the name panels, so both kinds are children of the same
        // transform and their sibling indices interact.
        UIIconNpcAssignedPanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconNpcAssignedPanelScript>(PrefabNpcAssignedPanel, ParentNpcNamePanels, UIIconNpcAssignedPanelScripts);
        

        return newScript;
    }

    // destroy panel above npc that is takeing orders from player
    public void DestroyUINpcAssignedPanel(UIIconNpcAssignedPanelScript u)
    {
        // A null argument is ignored here; the unguarded Destroy methods would throw on it when
        // reading gameObject.
        if (u == null)
            return;
        UIIconNpcAssignedPanelScripts.Remove(u);
        GameObject.Destroy(u.gameObject);
    }


   

    // create panel above nt player
    public UIIconNTPlayerNamePanelScript CreateUINTPlayerNamePanel()
    {
        // The NTPlayer of the returned panel is what DestroyUINTPlayerNamePanel matches on and
        // what LateUpdate positions the panel from, so it has to be set.
        UIIconNTPlayerNamePanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconNTPlayerNamePanelScript>(PrefabNTPlayerNamePanel, ParentNTPlayerNamePanels, UIIconNTPlayerNamePanelScripts);
        
        return newScript;
    }

    // destroy panel above nt player
    public void DestroyUINTPlayerNamePanel(NTPlayer ntPlayer)
    {
        // Same first-match search as DestroyUINpcNamePanel, keyed on the panel's NTPlayer.
        for (int i = 0; i < UIIconNTPlayerNamePanelScripts.Count; i++)
        {
            if (UIIconNTPlayerNamePanelScripts[i].NTPlayer == ntPlayer)
            {
                GameObject.Destroy(UIIconNTPlayerNamePanelScripts[i].gameObject);
                UIIconNTPlayerNamePanelScripts.RemoveAt(i);
                return;
            }
        }
    }

    // create panel above terrain job (tree cutter, plant cutter, hunter icons)
    public UIIconTerrainJobPanelScript CreateUIIconTerrainJobPanel()
    {
        // LateUpdate places the returned panel from its LinkedPosition and hides it while
        // IsVisibleFromJob is false.
        UIIconTerrainJobPanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconTerrainJobPanelScript>(PrefabTerrainJobIcon00, ParenterrainJobIcons, UIIconTerrainJobPanelScripts);
        return newScript;
    }

    public void DestroyUIIconTerrainJobPanel(UIIconTerrainJobPanelScript uiIconTerrainJobPanelScript)
    {
        if (uiIconTerrainJobPanelScript == null)
            return;
        UIIconTerrainJobPanelScripts.Remove(uiIconTerrainJobPanelScript);
        GameObject.Destroy(uiIconTerrainJobPanelScript.gameObject);
    }

    // create panel above quest item (see panel desc in prefab UIIconQuestItemPanelScript) 
    public UIIconQuestItemPanelScript CreateUIIconQuestItemPanel()
    {
        UIIconQuestItemPanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconQuestItemPanelScript>(PrefabIconQuestItemPanel, ParentIconQuestItemPanel, UIIconQuestItemPanelScripts);
        
        return newScript;
    }

    // destroy panel above quest item
    public void DestroyUIIconQuestItemPanel(UIIconQuestItemPanelScript u)
    {
        // The argument must be a live panel; its gameObject is read after the list removal.
        UIIconQuestItemPanelScripts.Remove(u);
        GameObject.Destroy(u.gameObject);
    }

    // create panel for item, quantity are shown 
    // e.g. used for boxes on floor can be displayed on demand
    // e.g. panel is shown in a range around player
    public UIIconItemCountPanelScript CreateUIIconItemCountPanelScript()
    {
        // LinkedItemContainer may stay null. The transport checks in LateUpdate then do not apply,
        // and only IsVisible and camera distance decide the panel's alpha.
        UIIconItemCountPanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconItemCountPanelScript>(PrefabIconItemCountPanel, ParenItemCountPanels, UIIconItemCountPanelScripts);
        


        return newScript;
    }

    // destroy  panel for item
    public void DestroyUIIconItemCountPanelScript(UIIconItemCountPanelScript uiIconItemCountPanelScript)
    {
        // Callers must pass a live panel; there is no null guard before gameObject is read.
        UIIconItemCountPanelScripts.Remove(uiIconItemCountPanelScript);
        GameObject.Destroy(uiIconItemCountPanelScript.gameObject);
    }

    // create panel over creatore (e.g. npc or animal) shows creature information (health, mood, hunger) and creature actions
    public UIIconHealthPanelScript CreateUIIconHealthPanelScript()
    {
        UIIconHealthPanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconHealthPanelScript>(PrefabIconHealthPanel, ParentIconHealthPanels, UIIconHealthPanelScripts);
        
        return newScript;
    }

    // create panel over creatore (petprefab of npc ot animal) shows creature information (health, mood, hunger) and creature actions
    public UIIconHealthPanelScript CreateUIIconHealthPetPanelScript()
    {
        // Uses the pet prefab but the same list and parent as ordinary health panels. LateUpdate
        // tells the two apart only through the panel's IsPet flag.
        UIIconHealthPanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconHealthPanelScript>(PrefabIconHealthPanelPet, ParentIconHealthPanels, UIIconHealthPanelScripts);
        return newScript;
    }

    // destroy panel over creatore (e.g. npc or animal)
    public void DestroyUIIconHealthPanelScript(UIIconHealthPanelScript uiIconHealthPanelScript)
    {
        if (uiIconHealthPanelScript == null)
            return;
        UIIconHealthPanelScripts.Remove(uiIconHealthPanelScript);
        GameObject.Destroy(uiIconHealthPanelScript.gameObject);
    }

    // create fuel panel over buildcomponent (wind-generator, power station)
    public UIIconFuelRequiredPanelScript CreateUIIconFuelRequiredPanelScript()
    {
        // Fuel panels are parented under the health panel parent, not under a parent of their own.
        UIIconFuelRequiredPanelScript newScript = UITools.CreateAndLinkPanelPrefab<UIIconFuelRequiredPanelScript>(PrefabIconFuelRequiredPanel, ParentIconHealthPanels, UIIconFuelRequiredPanelScripts);
        return newScript;
    }

    // destroy fuel panel over buildcomponent
    public void DestroyUIIconFuelRequiredPanelScript(UIIconFuelRequiredPanelScript uiIconFuelRequiredPanelScript)
    {
        UIIconFuelRequiredPanelScripts.Remove(uiIconFuelRequiredPanelScript);
        GameObject.Destroy(uiIconFuelRequiredPanelScript.gameObject);
    }

    // create mineral panel (hallow terrain with green/red icon)
    public UIIconMineralResourceInfoPanelScript CreateUIIconMineralResourceInfoPanelScript()
    {
        // UpdateUIMineralResourcePanels treats the LinkedPosition of these panels as an offset
        // from the TerrainMineralResourceManager's transform.
        UIIconMineralResourceInfoPanelScript newscript = UITools.CreateAndLinkPanelPrefab<UIIconMineralResourceInfoPanelScript>(PrefabIconMineralResourceInfoPanel, ParentIconMineralResourceInfoPanels, uiIconMineralResourceInfoPanelScripts);
        return newscript;
    }

    // destroy mineral panel (hallow terrain with green/red icon)
    public void DestroyUIIconMineralResourceInfoPanelScript(UIIconMineralResourceInfoPanelScript panel)
    {
        uiIconMineralResourceInfoPanelScripts.Remove(panel);
        GameObject.Destroy(panel.gameObject);
    }


    // BUILDCOMPONENT AIMING PANEL (DESTROY / REPLACE / FILL) 
    public UIIconBuildComponentAimingPanelScript CreateUIIconBuildComponentAimingPanel(Vector3 position)
    {
        // LinkedPosition is set right after creation, so the panel has a target before LateUpdate
        // next reads it.
        UIIconBuildComponentAimingPanelScript script = UITools.CreateAndLinkPanelPrefab<UIIconBuildComponentAimingPanelScript>(PrefabIconBuildComponentAimingPanel, ParentIconBuildComponentAimingPanel, uiBuildComponentAimingPanelScripts);
        script.LinkedPosition = position;
        return script;
    }

    // destroy icons above components that can be replaced etc
    public void DestroyUIIconBuildComponentAimingPanel(UIIconBuildComponentAimingPanelScript u)
    {
        uiBuildComponentAimingPanelScripts.Remove(u);
        GameObject.Destroy(u.gameObject);
    }


    // this reinit all name tags and it is automatically called when player color changed
    public void ReInitPlayerColorPanels()
    {

        // Each name panel is reinitialised with its own LinkedNpc; item count panels are
        // reinitialised without an argument.
        foreach (UIIconNpcNamePanelScript u in UIIconNpcNamePanelScripts)
        {
            u.ReInit(u.LinkedNpc);
        }
        foreach (UIIconItemCountPanelScript u in UIIconItemCountPanelScripts)
        {
            u.ReInit();
        }
    }

    /// <summary>
    /// Converts a WorldToScreenPoint result from screen pixels into the coordinate size of
    /// ICON_RECT, for use as anchoredPosition. Example: on a 1920x1080 screen with ICON_RECT 960 by
    /// 540, the point (960, 540, 12) becomes (480, 270, 0). Because z is zeroed, callers test it
    /// for being behind the camera before calling.
    /// </summary>
    public static Vector3 GetRightOnScreenPosition(Vector3 onScreenPosition)
    {
        onScreenPosition.z = 0;
        onScreenPosition.x /= Screen.width;
        onScreenPosition.y /= Screen.height;
   
        onScreenPosition.x *= ICON_RECT.rect.width;
        onScreenPosition.y *= ICON_RECT.rect.height;


        return onScreenPosition;
    }


    /// <summary>
    /// Runs the whole LateUpdate pass on demand, so icons are placed at once rather than waiting
    /// for the next LateUpdate.
    /// </summary>
    public void UpdateFromTransparentMode()
    {
        LateUpdate();
    }

    /// <summary>
    /// Unity calls LateUpdate after every Update of the frame, so icons follow positions moved
    /// during that frame. The passes run in a fixed order. The blink timer is advanced only after
    /// the name and health panels have read it, so those two kinds use the value from before this
    /// advance.
    /// </summary>
    private void LateUpdate()
    {

        // Before a scene is loaded nothing is positioned, and panel alphas keep their previous
        // values.
        if (NTSettings.IS_SCENE_LOADED == false)
        {
            return;
        }

        // buildcomponent currently selected (blue icon)
        if (UIIconBuildComonentSelectedPanelScript.IsOn == false)
        {
            UIIconBuildComonentSelectedPanelScript.CanvasGroup.alpha = 0f;
        }
        else
        {
            // WorldToScreenPoint returns a positive z only for points in front of the camera. A
            // point behind it can still land inside the screen rectangle, so alpha is set to 0
            // instead; the anchored position is updated in both cases.
            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(UIIconBuildComonentSelectedPanelScript.LinkedPosition);
            if (pos1.z > 0f)
            {
                UIIconBuildComonentSelectedPanelScript.CanvasGroup.alpha = 1f;
            }
            else
            {
                UIIconBuildComonentSelectedPanelScript.CanvasGroup.alpha = 0f;
            }
            pos1 = GetRightOnScreenPosition(pos1);
            UIIconBuildComonentSelectedPanelScript.RectTransform.anchoredPosition = pos1;
        }

        // debug panels
        foreach (UIIconDebugPanelScript u in uiDebugPanelScripts)
        {
            // Panels whose IsActive is false are neither moved nor faded.
            if (u.IsActive == false)
                continue;
            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.LinkedPosition);
            if (pos1.z > 0f)
            {
                u.CanvasGroup.alpha = 1f;
            }
            else
            {
                u.CanvasGroup.alpha = 0f;
            }

            pos1 = GetRightOnScreenPosition(pos1);
            u.RectTransform.anchoredPosition = new Vector2(pos1.x, pos1.y);
         }



        // npc that are under assign view mode
        foreach (UIIconNpcAssignedPanelScript u in UIIconNpcAssignedPanelScripts)
        {

            // Assigned panels are hidden while assign mode is OFF or the panel reports itself not
            // visible. A panel behind the camera is skipped before being moved, and u.Update runs
            // only for panels that end up shown.
            if ( Settings.NPCASSIGN_MODE == Settings.NPCASSIGNMODE.OFF || u.IsVisible() ==false )
            {
                u.CanvasGroup.alpha = 0f;
                continue;
            }

            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.LinkedPosition);
            if (pos1.z <= 0f)
            {
                // behind camera
                u.CanvasGroup.alpha = 0f;
                continue;
            }
            
            pos1 = GetRightOnScreenPosition(pos1);
            
            u.CanvasGroup.alpha = 1f;
            u.Update();
            u.RectTransform.anchoredPosition = new Vector2(pos1.x, pos1.y);


        }

        // Order icons ingame by distance to the camera (nearest drawn on top)
        if (Settings.NPCASSIGN_MODE != Settings.NPCASSIGNMODE.OFF)
        {
            // TDistanceSearch is used through static members, so it is cleared before filling and
            // again afterwards, leaving no entries for the next pass.
            TDistanceSearch.Clear();
            foreach (UIIconNpcAssignedPanelScript u in UIIconNpcAssignedPanelScripts)
            {
                TDistanceSearch.Add(u, u.LinkedPosition, 0f);
            }

            TDistanceSearch.SearchSL(MainManager.MainCamera.transform.position, TDistanceSearch.MODE.SEARCH_3D, false);

            // The member at index i gets sibling index Count - 1 - i: with three members, index 0
            // gets 2, index 1 gets 1 and index 2 gets 0. Unity draws later siblings over earlier
            // ones, so the first search result ends up drawn on top.
            for (var index = 0; index < TDistanceSearch.TDistanceMembers.Count; index++)
            {
                ((UIIconNpcAssignedPanelScript)TDistanceSearch.TDistanceMembers[index].ReferencedObject).transform.SetSiblingIndex(TDistanceSearch.TDistanceMembers.Count - index - 1);

            }

            TDistanceSearch.Clear();

        }






        // npcs that have names above them
        TDistanceSearch.Clear();
        // This sorting runs every frame whatever the settings are. It reads LinkedNpc.transform
        // before the LinkedNpc null check further down, so every listed panel needs a live
        // LinkedNpc at this point.
        foreach (UIIconNpcNamePanelScript u in UIIconNpcNamePanelScripts)
        {
            TDistanceSearch.Add(u, u.LinkedNpc.transform.position, 0f);
        }

        TDistanceSearch.SearchSL(MainManager.MainCamera.transform.position, TDistanceSearch.MODE.SEARCH_3D, false);

        for (var index = 0; index < TDistanceSearch.TDistanceMembers.Count; index++)
        {
            ((UIIconNpcNamePanelScript)TDistanceSearch.TDistanceMembers[index].ReferencedObject).transform.SetSiblingIndex(TDistanceSearch.TDistanceMembers.Count - index - 1);

        }

        TDistanceSearch.Clear();

        // npcs that have names above them
        foreach (UIIconNpcNamePanelScript u in UIIconNpcNamePanelScripts)
        {
            // Relationship and mood images are refreshed even for panels that the checks below
            // hide.
            u.UpdateImageReleationShip();
            u.UpdateImageMoodIndicator();

            // should be hidden
            if (Settings.NPC_NAME_PANEL_MODE == Settings.NPC_NAMEPANEL_MODE.OFF || Settings.NPCASSIGN_MODE == Settings.NPCASSIGNMODE.OFF)
            {
                u.CanvasGroup.alpha = 0f;
                continue;
            }

            // hidden
            if (u.IsVisible == false || u.LinkedNpc == null)
            {
                u.CanvasGroup.alpha = 0f;
                continue;
            }

            // This is a squared distance, so the thresholds 50 and 300 correspond to about 7.1 and
            // 17.3 world units. Example: at 5 units (25) the tag sits 2.2 above the NPC, and at 20
            // units (400) it sits 2.45 above.
            float distanceOffset = Vector3.SqrMagnitude(MainManager.MainCamera.transform.position - u.LinkedNpc.transform.position);
            float distOffsetTop = 2.2f;


            // raise the tag from 2.2 to 2.45 above the npc between squared camera distances 50 and 300
            if (distanceOffset < 50f)
            {
                distOffsetTop = 2.2f;
            }
            else if (distanceOffset > 300f)
            {
                distOffsetTop = 2.45f;
            }
            else
            {
                distOffsetTop = 2.2f + 0.25f * MathFunctions.Map0To1(distanceOffset, 50f, 300f);
            }


            // The laying and dead overrides come after the distance value and replace it. Dead is
            // checked last, so a dead NPC that also lies gets 0.5.
            if (u.LinkedNpc.NpcStatusController.IsLaying() == true)
            {
                distOffsetTop = 1.0f;
            }

            if (u.LinkedNpc.NpcStatusController.IsDead() == true)
            {
                distOffsetTop = 0.5f;
            }

            // The offset is added in world units to the NPC's transform position before
            // projecting.
            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.LinkedNpc.transform.position + new Vector3(0, distOffsetTop, 0));
            if (pos1.z > 0f)
            {
                u.CanvasGroup.alpha = 1f;
            }
            else
            {
                u.CanvasGroup.alpha = 0f;
            }

            pos1 = GetRightOnScreenPosition(pos1);
            // pos1 has z 0 and converts implicitly to the Vector2 anchoredPosition.
            u.RectTransform.anchoredPosition = pos1;


            // calc alpha (blink in for calling icon)
            var a = u.ImageCallSign.color;
            // Blink alpha is a linear function of the shared timer value: CurrentTime 0 gives 0.45
            // and 1 gives 1.0. Every panel reads the same timer, so all icons pulse in step.
            a.a = 0.45f + 0.55f * UIIconFuelRequiredPanelScript.SyncTimerUDAlpha.CurrentTime;
            u.ImageCallSign.color = a;

            // calc alpha (blink in for calling icon)
            var b = u.ImageBreakDown.color;
            b.a = 0.45f + 0.55f * UIIconFuelRequiredPanelScript.SyncTimerUDAlpha.CurrentTime;
            u.ImageBreakDown.color = b;

            //calc alpha (blink in for question mark icon)
            var c = u.ImageQuestionMark.color;
            // A question mark that is not blinking is fully opaque. A blinking question mark and
            // the have-quest icon use a floor of 0.58, so CurrentTime 0 gives 0.58.
            c.a = (u.IsQuestionMarkBlinking) ? (0.58f + 0.42f * UIIconFuelRequiredPanelScript.SyncTimerUDAlpha.CurrentTime) : (1f);
            u.ImageQuestionMark.color = c;

            //calc alpha (blink in for have quest icon)
            var d = u.ImageHaveQuest.color;
            d.a = 0.58f + 0.42f * UIIconFuelRequiredPanelScript.SyncTimerUDAlpha.CurrentTime;
            u.ImageHaveQuest.color = d;


        }



        // titel panels above other player creatures
        foreach (UIIconNTPlayerNamePanelScript u in UIIconNTPlayerNamePanelScripts)
        {
            // Player name panels have no settings or visibility check. Offset is added in world
            // space before projecting.
            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.NTPlayer.transform.position + u.Offset);
            if (pos1.z > 0f)
            {
                u.CanvasGroup.alpha = 1f;
            }
            else
            {
                u.CanvasGroup.alpha = 0f;
            }

            pos1 = GetRightOnScreenPosition(pos1);
            u.RectTransform.anchoredPosition = pos1;
        }
        // some icon panels above Npcs or animals (helth bar, dream clouds, icon for actions)
        foreach (UIIconHealthPanelScript u in UIIconHealthPanelScripts)
        {

            // Both flags are read before any hiding check, because two of the checks below keep a
            // non-pet panel shown while its creature attacks or its job is active.
            bool isAttacking = u.IsAttacking();
            bool isActive = u.IsJobActive();

            // should be hidden (pet panel while name panels are off, or npc assign mode is off)
            if ((u.IsPet == true && Settings.NPC_NAME_PANEL_MODE == Settings.NPC_NAMEPANEL_MODE.OFF) || Settings.NPCASSIGN_MODE == Settings.NPCASSIGNMODE.OFF)
            {
                u.canvasGroup.alpha = 0f;
                continue;
            }


            // should be hidden (its not a pet and are within settings)
            if (Settings.CREATURE_HEALTH_PANEL_MODE == Settings.CREATURE_HEALTHPANEL_MODE.OFF && isAttacking == false && isActive == false && u.IsPet == false)
            {
                u.canvasGroup.alpha = 0f;
                continue;
            }

            // should be hidden (its not a pet and Settings.CREATURE_HEALTH_PANEL_MODE is "only when hurting")
            if (Settings.CREATURE_HEALTH_PANEL_MODE == Settings.CREATURE_HEALTHPANEL_MODE.WHEN_HURT && isAttacking == false && isActive == false && u.IsPet == false)
            {

                // its max health or the visible timer expired, and not immobilized
                if ((u.StatusController.IsMaxHealth() == true || ((CreatureStatusController)u.StatusController).ntTimerExpirePanelVisible.IsFinished() == true) && u.StatusController.IsImmobilized() == false )
                {
                    u.canvasGroup.alpha = 0f;
                    continue;
                }



            }


            // hidden
            if (u.IsVisible == false)
            {
                u.canvasGroup.alpha = 0f;
                continue;
            }

            // The panel's own OffSet.y lifts the icon above GetIconMiddlePosition. A laying
            // creature uses a fixed 0.25 instead, and this is checked with a type test before the
            // cast.
            float heightOffset = u.OffSet.y;

            if (u.StatusController is CreatureStatusController && ((CreatureStatusController)u.StatusController).IsLaying() == true)
            {
                heightOffset = 0.25f;
            }


            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.StatusController.GetIconMiddlePosition() + new Vector3(0, heightOffset, 0));
            // Behind the camera the panel is hidden and not moved.
            if (pos1.z <= 0f)
            {
                u.canvasGroup.alpha = 0f;
                continue;
            }
            
            u.canvasGroup.alpha = 1f;
            pos1 = GetRightOnScreenPosition(pos1);
            u.RectTransform.anchoredPosition = pos1;


            // calc alpha (blink in for calling icon)
            var a = u.ImageCallSign.color;
            // Same blink formula as the call sign on the name panels.
            a.a = 0.45f + 0.55f * UIIconFuelRequiredPanelScript.SyncTimerUDAlpha.CurrentTime;
            u.ImageCallSign.color = a;
        }
        // icons above terrain jobs (ommited if there is a pawn working on terrain job - e.g. cutting a tree)
        foreach (UIIconTerrainJobPanelScript u in UIIconTerrainJobPanelScripts)
        {
            // should be hidden
            if (Settings.ICON_SHOW_PANEL_MODE == Settings.ICON_SHOWPANEL_MODE.OFF)
            {
                u.CanvasGroup.alpha = 0f;
                continue;
            }

            // hidden
            if (u.IsVisibleFromJob == false)
            {
                u.CanvasGroup.alpha = 0f;
                continue;
            }


            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.LinkedPosition);
            if (pos1.z > 0f)
            {
                u.CanvasGroup.alpha = 1f;
            }
            else
            {
                u.CanvasGroup.alpha = 0f;
            }

            pos1 = GetRightOnScreenPosition(pos1);
            u.RectTransform.anchoredPosition = pos1;

            // the further away the smaller the icon
            float dist = Vector3.SqrMagnitude(u.LinkedPosition - MainManager.MainCamera.transform.position);
            float scale = 1f;


            // full scale below squared distance 250, half scale beyond 700, shrinking in between
            if (dist < 250f)
            {
                scale = 1f;
            }
            else if (dist < 700f)
            {
                scale = 0.5f + (1f - MathFunctions.Map0To1(dist, 250f, 700f) ) * 0.5f;
            }
            else
            {
                scale = 0.5f;
            }

            u.RectTransform.localScale = new Vector3(scale, scale, scale);

        }



        // quest item icons above terrain
        foreach (UIIconQuestItemPanelScript u in UIIconQuestItemPanelScripts)
        {
            // should be hidden
            if (Settings.ICON_SHOW_PANEL_MODE == Settings.ICON_SHOWPANEL_MODE.OFF)
            {
                u.CanvasGroup.alpha = 0f;
                continue;
            }

            // hidden
            if (u.IsVisible() == false)
            {
                u.CanvasGroup.alpha = 0f;
                continue;
            }

            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.GetLinkedRectTransformPosition());
            if (pos1.z > 0f)
            {
                u.CanvasGroup.alpha = 1f;
            }
            else
            {
                u.CanvasGroup.alpha = 0f;
            }

            pos1 = GetRightOnScreenPosition(pos1);
            u.RectTransform.anchoredPosition = pos1;

            // The image inside the panel is moved separately, to a position the panel computes,
            // after the panel itself has been placed.
            Vector2 imagePosition = u.GetLinkedImagePositionPosition();
            u.ImageIcon.rectTransform.anchoredPosition = imagePosition;
        }

        // icons from item count panel e.g. for boxes of the floor
       
        float sphereMinDistSqr = Settings.ICON_COUNT_RANGE * Settings.ICON_COUNT_RANGE;
        float sphereMaxDistSqr = (Settings.ICON_COUNT_RANGE+5f) * (Settings.ICON_COUNT_RANGE+5f);
        
        foreach (UIIconItemCountPanelScript u in UIIconItemCountPanelScripts)
        {

            // Special items (e.g. furniture) are only shown while being transported
            if (u.LinkedItemContainer != null && u.LinkedItemContainer.ItemSlot.ItemUnit.IsSpecialItem() && u.LinkedItemContainer.NTIdentity.OwnerID != -1)
            {
                if (u.LinkedItemContainer.ItemSlot.ItemUnit.Status.TransportType == (byte)ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT)
                {
                    u.canvasGroup.alpha = 0f;
                    continue;
                }
            }
            // same for npcs carried as items
            else if (u.LinkedItemContainer != null && u.LinkedItemContainer.ItemSlot.ItemUnit.ReferencedObject is Npc)
            {
                if (u.LinkedItemContainer.ItemSlot.ItemUnit.Status.TransportType == (byte)ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT)
                {
                    u.canvasGroup.alpha = 0f  ;
                    continue;
                }
            }
            // same for living animals carried as items
            else if (u.LinkedItemContainer != null && u.LinkedItemContainer.ItemSlot.ItemUnit.ReferencedObject is Animal && !Creature.TryGetStatusControllerOfCreature(u.LinkedItemContainer.ItemSlot.ItemUnit.ReferencedObject).IsDead())
            {
                if (u.LinkedItemContainer.ItemSlot.ItemUnit.Status.TransportType == (byte)ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT)
                {
                    u.canvasGroup.alpha = 0f;
                    continue;
                }
            }

            // hidden
            if (u.IsVisible == false)
            {
                u.canvasGroup.alpha = 0f;
                continue;
            }



            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.LinkedPosition);
            // Only a negative z hides the panel here, so a point with z exactly 0 is still placed.
            if (pos1.z < 0f)
            {
                u.canvasGroup.alpha = 0;
                continue;
            }

            pos1 = GetRightOnScreenPosition(pos1);
            u.RectTransform.anchoredPosition = pos1;


            // alpha gradiant between the icon count range and 5 meters beyond it
            float dist = Vector3.SqrMagnitude(u.LinkedPosition - MainManager.MainCamera.transform.position);
            float apha = 1f;

            // A range of 0 hides every item count panel. Otherwise the branches give 1 inside the
            // inner square, 0 beyond the outer square and a falling value in between.
            if (Settings.ICON_COUNT_RANGE == 0f)
            {
                apha = 0f;
            }
            else if (dist < sphereMinDistSqr)
            {
                apha = 1f;
            }
            else if (dist > sphereMaxDistSqr)
            {
                apha = 0f;
            }
            else
            {
                apha = 1f - MathFunctions.Map0To1(dist, sphereMinDistSqr, sphereMaxDistSqr);

            }

            u.canvasGroup.alpha = apha;
          

        }
        
        // blink in for call and need icons
        UIIconFuelRequiredPanelScript.SyncTimerUDAlpha.UpdateAsync();


        // icons above fuel requiring building components (powerstation, windgenerator)
        foreach (UIIconFuelRequiredPanelScript u in UIIconFuelRequiredPanelScripts)
        {


            // should be hidden
            if (Settings.ICON_SHOW_PANEL_MODE == Settings.ICON_SHOWPANEL_MODE.OFF)
            {
                // Fuel panels are hidden through UpdatePanel(false) rather than by having their
                // alpha set here.
                u.UpdatePanel(false);
                continue;
            }

            // layer dependant only shows 
            if (Settings.ICON_SHOW_PANEL_MODE == Settings.ICON_SHOWPANEL_MODE.IN_LAYER && u.BuildComponent != null && u.BuildComponent.BuildComponentTransparentConroller.IsVisible == false)
            {

                u.UpdatePanel(false);
                continue;
            }

            // TerrainZone dependant only shows 
            if (Settings.ICON_SHOW_PANEL_MODE == Settings.ICON_SHOWPANEL_MODE.IN_LAYER && u.TerrainZone != null && u.TerrainZone.TerrainZoneMeshInfo.IsVisiblee == false)
            {

                u.UpdatePanel(false);
                continue;
            }


            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.LinkedPosition);

            // Inactive panels are passed false, and active ones are shown only in front of the
            // camera. IsUpdate is read after UpdatePanel and decides whether the panel is moved.
            if (u.IsActive == true)
            {
                u.UpdatePanel(pos1.z > 0f);
            }
            else
            {
                u.UpdatePanel(false);
            }

            if (u.IsUpdate == false)
            {
                continue;
            }


            pos1 = GetRightOnScreenPosition(pos1);
            u.RectTransform.anchoredPosition = pos1;

        }

        // icons showing minerals (which minerals is shown in the hallowzone)
        UpdateUIMineralResourcePanels();

        // icons above replaceable components
        foreach (UIIconBuildComponentAimingPanelScript u in uiBuildComponentAimingPanelScripts)
        {
            // Panels that are off are neither faded nor moved, so their alpha keeps whatever value
            // it last had.
            if (u.IsOn == false)
            {
                continue;
            }

            

            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.LinkedPosition);
            if (pos1.z > 0f)
            {
                u.canvasGroupAiming.alpha = 1f;
            }
            else
            {
                u.canvasGroupAiming.alpha = 0f;
            }

            pos1 = GetRightOnScreenPosition(pos1);
            u.RectTransform.anchoredPosition = pos1;
        }

    }

    // hallow terrain mineral panels and panels for mineral discoverers
    public void UpdateUIMineralResourcePanels()
    {
        foreach (UIIconMineralResourceInfoPanelScript u in uiIconMineralResourceInfoPanelScripts)
        {
            if (u.IsOn == false)
            {
                u.CanvasGroup.alpha = 0f;
                continue;
            }

            // LinkedPosition is relative to the TerrainMineralResourceManager's transform. Only
            // that transform's position is added, so its rotation and scale are not applied.
            Vector3 pos1 = MainManager.MainCamera.Camera.WorldToScreenPoint(u.LinkedPosition + MainManager.TerrainManager.TerrainMineralResourceManager.transform.position);
            if (pos1.z > 0f)
            {
                u.CanvasGroup.alpha = 1f;
            }
            else
            {
                u.CanvasGroup.alpha = 0f;
            }

            pos1 = GetRightOnScreenPosition(pos1);
            u.RectTransform.anchoredPosition = pos1;
        }
    }

    /// <summary>
    /// Each Set...Selected method passes its object to a ReInit overload of the single selection
    /// panel. LateUpdate then positions that panel from its LinkedPosition while IsOn is true.
    /// </summary>
    public void SetBuildComponentSelected(BuildComponent buildComponent)
    {
        UIIconBuildComonentSelectedPanelScript.ReInit(buildComponent);
    }

    public void SetBuildComponentPreSelected(BuildComponentPre buildComponent)
    {
        UIIconBuildComonentSelectedPanelScript.ReInit(buildComponent);
    }

    public void SetTerrainJobReplaceBuildComponentSelected(TerrainJobReplaceBuildComponent terrainJob)
    {
        UIIconBuildComonentSelectedPanelScript.ReInit(terrainJob);
    }

    public void SetBuildComponentItemConstainerSelected(ItemContainer buildComponent)
    {
        UIIconBuildComonentSelectedPanelScript.ReInit(buildComponent);
    }

    public void SetTerrainPlantSelected(TerrainPlant terrainPlant)
    {
        UIIconBuildComonentSelectedPanelScript.ReInit(terrainPlant);
    }

    public void SetTerrainRockSelected(TerrainRock terrainRock)
    {
        UIIconBuildComonentSelectedPanelScript.ReInit(terrainRock);

    }

    public void SetTerrainTreeSelected(TerrainTree terrainTree)
    {
        UIIconBuildComonentSelectedPanelScript.ReInit(terrainTree);

    }

    public void TryResetCurrencyTexts()
    {
        // reset currency texts
        foreach (UIIconItemCountPanelScript u in UIIconItemCountPanelScripts)
        {
            // The null checks run left to right and stop at the first missing link, so panels
            // without a container, slot or item are skipped.
            if (u.LinkedItemContainer != null && u.LinkedItemContainer.ItemSlot != null && u.LinkedItemContainer.ItemSlot.ItemUnit.Item != null && u.LinkedItemContainer.ItemSlot.ItemUnit.Item.PSIItem.ID == Settings.ITEMID_CURRENCY)
            {
                // The current item and count are sent again so the panel rebuilds its text.
                u.SetCount(u.LinkedItemContainer.ItemSlot.ItemUnit.Item, u.LinkedItemContainer.ItemSlot.ItemUnit.Count);
            }
        }


    }

    public void DestroyAll()
    {

        // DestroyImmediate removes each panel at once rather than at the end of the frame. The
        // lists are only enumerated here, not changed, so the Clear calls below are what empty
        // them.
        foreach (UIIconNpcNamePanelScript u in UIIconNpcNamePanelScripts)
        {
            UnityEngine.GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconNpcAssignedPanelScript u in UIIconNpcAssignedPanelScripts)
        {
            UnityEngine.GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconHealthPanelScript u in UIIconHealthPanelScripts)
        {
            GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconTerrainJobPanelScript u in UIIconTerrainJobPanelScripts)
        {
            GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconItemCountPanelScript u in UIIconItemCountPanelScripts)
        {
            GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconFuelRequiredPanelScript u in UIIconFuelRequiredPanelScripts)
        {
            GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconNTPlayerNamePanelScript u in UIIconNTPlayerNamePanelScripts)
        {
            GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconBuildComponentAimingPanelScript u in uiBuildComponentAimingPanelScripts)
        {
            GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconMineralResourceInfoPanelScript u in uiIconMineralResourceInfoPanelScripts)
        {
            GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconQuestItemPanelScript u in UIIconQuestItemPanelScripts)
        {
            GameObject.DestroyImmediate(u.gameObject);
        }
        foreach (UIIconDebugPanelScript u in uiDebugPanelScripts)
        {
            GameObject.DestroyImmediate(u.gameObject);
        }

        UIIconNpcNamePanelScripts.Clear();
        UIIconNpcAssignedPanelScripts.Clear();
        UIIconHealthPanelScripts.Clear();
        UIIconTerrainJobPanelScripts.Clear();
        UIIconItemCountPanelScripts.Clear();
        UIIconFuelRequiredPanelScripts.Clear();
        UIIconNTPlayerNamePanelScripts.Clear();
        uiBuildComponentAimingPanelScripts.Clear();
        uiIconMineralResourceInfoPanelScripts.Clear();
        UIIconQuestItemPanelScripts.Clear();
        uiDebugPanelScripts.Clear();

        // The selection panel is not destroyed; it is switched off and hidden, and the IsOn check
        // in LateUpdate keeps it hidden afterwards.
        UIIconBuildComonentSelectedPanelScript.IsOn = false;
        UIIconBuildComonentSelectedPanelScript.CanvasGroup.alpha = 0f;

       
    }

}
