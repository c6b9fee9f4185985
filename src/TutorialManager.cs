/*
 * Keeps the game's tutorial state: the loaded sections, the one being shown, and the section and
 * hint keys already triggered, read or closed. Game events call the
 * CheckTutorialSectionTriggeredBy... methods, which only arm a delayed trigger.
 * UpdateTutorialManager is called repeatedly and advances the armed timers. When one elapses, it
 * shows the first matching section that has not fired yet, marks it triggered and plays the popup
 * sound. Build-component events skip the delay and show a matching section at once. Save and Load
 * copy the key lists and each trigger's state to and from ItemLoader.JsonInit types, and Reset
 * returns everything to a fresh game.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class TutorialManager
{
    /// <summary>
    /// Pairs a cooldown timer with an armed flag: a game event sets IsStart, and the timer then has
    /// to run out before UpdateTutorialManager acts on it.
    /// </summary>
    [SerializeField]
    class TutorialTrigger
    {
        /// <summary>
        /// The 6.25 given here is replaced at once by the constructor's ReInit, so each trigger's
        /// delay is the value passed to its constructor.
        /// </summary>
        public SyncTimerCoolDown SyncTimerCD = new SyncTimerCoolDown(6.25f);
        public bool IsStart = false;

        public TutorialTrigger(float time)
        {
            SyncTimerCD.ReInit(time);
        }

        /// <summary>
        /// Only the armed flag and the timer's current time are written; the timer's length comes
        /// from the static field's constructor call again when loading.
        /// </summary>
        public ItemLoader.JsonInit.JsonTutorialTrigger Save()
        {
            ItemLoader.JsonInit.JsonTutorialTrigger jsonTutorialTrigger = new ItemLoader.JsonInit.JsonTutorialTrigger();

            jsonTutorialTrigger.IsStart = IsStart;
            jsonTutorialTrigger.CurrentTime = SyncTimerCD.CurrentTime;
            return jsonTutorialTrigger;
        }

        public void Load(ItemLoader.JsonInit.JsonTutorialTrigger save)
        {
            IsStart = save.IsStart;
            SyncTimerCD.SetTimeValue(save.CurrentTime);
        }

        /// <summary>
        /// Disarms the trigger and puts its timer back with SetMin, the state Reset uses for a new
        /// game.
        /// </summary>
        public void Reset()
        {
            IsStart = false;
            SyncTimerCD.SetMin();
        }
    }

    [SerializeField]
    class JsonTutorialTrigger
    {
        public float CurrentTime;
        public bool IsStart;
    }

    /// <summary>
    /// One tutorial entry registered through LoadTutorialSection. Key is what the triggered and
    /// read lists store, and the IsTriggeredBy... flags tie the section to the delayed triggers in
    /// UpdateTutorialManager.
    /// </summary>
    public class TutorialSection
    {
        public string Key;
        public int Pages;
        public bool IsLockedByDemo;
        public bool IsTriggeredAlways;
        public bool IsAllowPrevSection;
        public bool IsAllowNextSection;
        public bool IsTriggeredByFirstColonistRequest;
        public bool IsTriggeredByFirstCombat;
        public bool IsTriggeredByFirstUpgradedWeapons;
        public bool IsTriggeredByFirstPet;
        public bool IsTriggeredByFirstSquad;
        public bool IsTriggeredByFirstPrisoner;
        public bool IsTriggeredByFirstStatus;
        public bool IsTriggeredByFirstTrader;
        public bool IsTriggeredByFirstRoomOccupancy;
        public bool IsTriggeredByFirstCommunityRoom;
        public bool IsTriggeredByFirsthospitalRoom;
        public bool IsVisibleAlways;

        public List<int> TriggersScienceField = new List<int>();
        public List<int> TriggersBuildComponents = new List<int>();
        /// <summary>
        /// Build-component item IDs. TriggersBuildComponents is checked by
        /// CheckTutorialSectionTriggeredByBuildComponent, and TriggersBuildComponentsBuild by
        /// CheckTutorialSectionTriggeredByBuildComponentBuildBuild for buildings of the main owner.
        /// </summary>
        public List<int> TriggersBuildComponentsBuild = new List<int>();

        /// <summary>
        /// Science field IDs read by IsTutorialSectionVisible; any one of them unlocked for the
        /// main owner makes the section visible.
        /// </summary>
        public List<int> IsVisibleByScienceField = new List<int>();

        public List<TutorialPageInfo> TutorialPageInfos = new List<TutorialPageInfo>();
        public class TutorialPageInfo
        {
            public int PageIndex;
            public List<TutorialSectionArrow> TutorialSectionArrows = new List<TutorialSectionArrow>();
        }

        public class TutorialSectionArrow
        {
            public Vector2 Position;
            public float Rotation;

            public string Text;
            public bool IsMovementOn;
            public bool IsBoundRight;
            public bool IsBoundTop;

        }
    }

    /// <summary>
    /// Filled in load order by LoadTutorialSection. Every trigger scan walks it front to back, so
    /// the earlier of two matching sections wins.
    /// </summary>
    public static List<TutorialSection> TutorialSections = new List<TutorialSection>();

    /// <summary>
    /// LoadTutorialSection sets this to the first section registered; SetTutorialAt can set it to
    /// null when its key is not found.
    /// </summary>
    public static TutorialSection CurrentTutorialSection = null;

    /// <summary>
    /// Keys of hint panels closed through CloseTutorialHint, saved as UsedHintKeys and tested by
    /// ContainsHintKey.
    /// </summary>
    public static List<string> AlreadyOpenedKeys = new List<string>();

    /// <summary>
    /// Section keys already popped up by a trigger or build event; a key here stops that section
    /// from being triggered again.
    /// </summary>
    public static List<string> AlreadyTriggeredTutorialSections = new List<string>();
    /// <summary>
    /// Section keys the player has been shown; Reset seeds it with tutorial_start.
    /// </summary>
    public static List<string> AlreadyReadTutorialSections = new List<string>();

    /// <summary>
    /// One trigger per event kind, each with its own delay in the units SyncTimerCoolDown counts;
    /// for example combat waits 1.25 * 5 = 6.25 and colonist requests wait 15.
    /// </summary>
    static TutorialTrigger tTriggerColonistRequest = new TutorialTrigger(15);
    static TutorialTrigger tTriggerCombat = new TutorialTrigger(1.25f * 5f);
    static TutorialTrigger tTriggerUpgradedWeapons = new TutorialTrigger(1 * 1f);
    static TutorialTrigger tTriggerPet = new TutorialTrigger(1 * 1f);
    static TutorialTrigger tTriggerSquad = new TutorialTrigger(1 * 1f);
    static TutorialTrigger tTriggerPrisoner = new TutorialTrigger(1 * 1f);
    static TutorialTrigger tTriggerStatus = new TutorialTrigger(1 * 5f);
    static TutorialTrigger tTriggerTrader = new TutorialTrigger(1 * 5f);
    static TutorialTrigger tTriggerRoomOccupancy = new TutorialTrigger(1 * 4f);
    static TutorialTrigger tTriggerCommunityRoom = new TutorialTrigger(1 * 4f);
    static TutorialTrigger tTriggerHospitalRoom = new TutorialTrigger(1 * 4f);
    /// <summary>
    /// Separate countdown that arms the pet trigger when it runs out. It is constructed with 0 and
    /// changed only by StartPetsTutorialInfo or Load.
    /// </summary>
    static NTTimerCoolDown ntTimerCoolDownPetsStart = new NTTimerCoolDown(0);

    /// <summary>
    /// Returns true only when the timer goes from not passing Check to passing it in this call. An
    /// unarmed trigger, or one whose timer already passes Check, returns false without touching the
    /// timer. Otherwise the timer advances through UpdateAsyncClamp and the fresh Check result is
    /// returned. A trigger therefore reports true once and then stays silent until Reset or Load
    /// sets its timer back.
    /// </summary>
    static bool CheckTrigger(TutorialTrigger t)
    {
        if (!t.IsStart)
        {
            return false;
        }
        if (t.SyncTimerCD.Check())
        {
            return false;
        }

        t.SyncTimerCD.UpdateAsyncClamp();
        return t.SyncTimerCD.Check();
    }

    /// <summary>
    /// Runs the triggers in a fixed order and stops at the first one that pops up a section. So at
    /// most one tutorial appears per call, and the triggers after it are neither checked nor
    /// advanced in that call. A trigger that elapses while each of its matching sections is already
    /// triggered falls through to the next trigger, and its one chance is used up. The pet
    /// countdown is advanced only when no trigger popped anything.
    /// </summary>
    public static void UpdateTutorialManager()
    {
        if (CheckTrigger(tTriggerColonistRequest))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstColonistRequest && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    // Marks the section read and shows it from its first page; the next line
                    // records it as triggered so this flag cannot pick it again.
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial");
                    return;
                }
            }
        }

        if (CheckTrigger(tTriggerCombat))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstCombat && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        if (CheckTrigger(tTriggerUpgradedWeapons))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstUpgradedWeapons && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        if (CheckTrigger(tTriggerPet))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstPet && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        if (CheckTrigger(tTriggerSquad))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstSquad && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        if (CheckTrigger(tTriggerPrisoner))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstPrisoner && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        if (CheckTrigger(tTriggerStatus))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstStatus && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        if (CheckTrigger(tTriggerTrader))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstTrader && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        // Community room is checked before room occupancy, so when both are ready in the same call
        // the community room section is shown first.
        if (CheckTrigger(tTriggerCommunityRoom))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstCommunityRoom && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        if (CheckTrigger(tTriggerRoomOccupancy))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirstRoomOccupancy && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        if (CheckTrigger(tTriggerHospitalRoom))
        {
            foreach (TutorialSection tutorialSection in TutorialSections)
            {
                if (tutorialSection.IsTriggeredByFirsthospitalRoom && !IsTutorialSectionAlreadyTriggered(tutorialSection))
                {
                    SetCurrentTutorialSection(tutorialSection, false);
                    AddTutorialSectionAlreadyTriggered(tutorialSection);
                    AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial"); return;
                }
            }
        }

        // Once the pet countdown is at its maximum, which StartPetsTutorialInfo(false) causes,
        // nothing more is done. Otherwise it advances, and when Check passes the pet trigger is
        // armed; repeating that is harmless since it only sets IsStart.
        if (ntTimerCoolDownPetsStart.IsMax())
        {
            return;
        }

        ntTimerCoolDownPetsStart.Update();
        if (!ntTimerCoolDownPetsStart.Check())
        {
            return;
        }
        CheckTutorialSectionTriggeredByFirstPet();
    }

    /// <summary>
    /// The three key lists are placed in the save object as the same List instances, not copies.
    /// </summary>
    public static ItemLoader.JsonInit.JsonTutorial Save()
    {
        ItemLoader.JsonInit.JsonTutorial jsonTutorial = new ItemLoader.JsonInit.JsonTutorial();
        jsonTutorial.UsedHintKeys = AlreadyOpenedKeys;

        jsonTutorial.AlreadyTriggeredTutorialSections = AlreadyTriggeredTutorialSections;
        jsonTutorial.AlreadyReadTutorialSections = AlreadyReadTutorialSections;
        jsonTutorial.tTriggerColonistRequest = tTriggerColonistRequest.Save();
        jsonTutorial.tTriggerCombat = tTriggerCombat.Save();
        jsonTutorial.tTriggerUpgradedWeapon = tTriggerUpgradedWeapons.Save();
        jsonTutorial.tTriggerPet = tTriggerPet.Save();
        jsonTutorial.tTriggerSquad = tTriggerSquad.Save();
        jsonTutorial.tTriggerPrisoner = tTriggerPrisoner.Save();
        jsonTutorial.tTriggerStatus = tTriggerStatus.Save();
        jsonTutorial.tTriggerTrader = tTriggerTrader.Save();
        jsonTutorial.tTriggerRoomOccupancy = tTriggerRoomOccupancy.Save();
        jsonTutorial.tTriggerCommunityRoom = tTriggerCommunityRoom.Save();
        jsonTutorial.tTriggerHospitalRoom = tTriggerHospitalRoom.Save();
        jsonTutorial.ntTimerCoolDownPetsStart = ntTimerCoolDownPetsStart.Save();
        return jsonTutorial;
    }

    /// <summary>
    /// Replaces the three key lists with the save's own list objects rather than merging them, then
    /// restores each trigger's armed flag and time. The fields read here mirror those written by
    /// Save one to one.
    /// </summary>
    public static void Load(ItemLoader.JsonInit.JsonTutorial save)
    {
        AlreadyOpenedKeys = save.UsedHintKeys;
        AlreadyTriggeredTutorialSections = save.AlreadyTriggeredTutorialSections;
        AlreadyReadTutorialSections = save.AlreadyReadTutorialSections;
        tTriggerColonistRequest.Load(save.tTriggerColonistRequest);
        tTriggerCombat.Load(save.tTriggerCombat);
        tTriggerUpgradedWeapons.Load(save.tTriggerUpgradedWeapon);
        tTriggerPet.Load(save.tTriggerPet);
        tTriggerSquad.Load(save.tTriggerSquad);
        tTriggerPrisoner.Load(save.tTriggerPrisoner);
        tTriggerStatus.Load(save.tTriggerStatus);
        tTriggerTrader.Load(save.tTriggerTrader);
        tTriggerRoomOccupancy.Load(save.tTriggerRoomOccupancy);
        tTriggerCommunityRoom.Load(save.tTriggerCommunityRoom);
        tTriggerHospitalRoom.Load(save.tTriggerHospitalRoom);
        ntTimerCoolDownPetsStart.Load(save.ntTimerCoolDownPetsStart);
    }

    public static bool ContainsHintKey(string key)
    {
        return AlreadyOpenedKeys.Contains(key);
    }

    /// <summary>
    /// Sections flagged IsTriggeredAlways count as triggered from the start, which keeps every
    /// automatic trigger and build event from showing them.
    /// </summary>
    public static bool IsTutorialSectionAlreadyTriggered(TutorialSection t)
    {
        if (t.IsTriggeredAlways)
        {
            return true;
        }
        return AlreadyTriggeredTutorialSections.Contains(t.Key);
    }

    public static bool IsTutorialSectionAlreadyRead(TutorialSection t)
    {
        return AlreadyReadTutorialSections.Contains(t.Key);
    }


    /// <summary>
    /// Prepares a new game: clears every key list, disarms all eleven triggers, rebuilds the hint
    /// and button UI from the cleared state and flags a save. The pet countdown and
    /// CurrentTutorialSection are left as they are.
    /// </summary>
    public static void Reset()
    {
        AlreadyOpenedKeys.Clear();
        AlreadyReadTutorialSections.Clear();
        AlreadyTriggeredTutorialSections.Clear();

        // Added after the clear so the start section counts as already read.
        AlreadyReadTutorialSections.Add("tutorial_start");


        tTriggerColonistRequest.Reset();
        tTriggerCombat.Reset();
        tTriggerUpgradedWeapons.Reset();
        tTriggerSquad.Reset();
        tTriggerPet.Reset();
        tTriggerPrisoner.Reset();
        tTriggerStatus.Reset();
        tTriggerTrader.Reset();
        tTriggerRoomOccupancy.Reset();
        tTriggerCommunityRoom.Reset();
        tTriggerHospitalRoom.Reset();
        MainManager.UIManager.UITutorialPanelScript.ReInitTutorialHints();
        MainManager.UIManager.UITutorialPanelScript.ReInitMainButtons();
        SaveAndLoadManager.SetSaveInitToDo();
    }

    /// <summary>
    /// Records a closed hint key once; closing the same hint again returns before flagging a save.
    /// </summary>
    public static void CloseTutorialHint(UITutorialHintPanelScript u)
    {
        if (AlreadyOpenedKeys.Contains(u.MyKey))
        {
            return;
        }
        AlreadyOpenedKeys.Add(u.MyKey);
        SaveAndLoadManager.SetSaveInitToDo();
    }

    /// <summary>
    /// A duplicate key returns early, so the save flag and the button refresh happen only for a
    /// newly triggered key.
    /// </summary>
    public static void AddTutorialSectionAlreadyTriggered(TutorialSection tutorialSection)
    {
        if (AlreadyTriggeredTutorialSections.Contains(tutorialSection.Key))
        {
            return;
        }

        AlreadyTriggeredTutorialSections.Add(tutorialSection.Key);
        SaveAndLoadManager.SetSaveInitToDo();
        MainManager.UIManager.UITutorialPanelScript.ReInitMainButtons();
    }

    /// <summary>
    /// Same duplicate guard for the read list; SetCurrentTutorialSection calls this for every
    /// section it shows.
    /// </summary>
    public static void AddTutorialSectionAlreadyRead(TutorialSection tutorialSection)
    {
        if (AlreadyReadTutorialSections.Contains(tutorialSection.Key))
        {
            return;
        }

        AlreadyReadTutorialSections.Add(tutorialSection.Key);
        SaveAndLoadManager.SetSaveInitToDo();
        MainManager.UIManager.UITutorialPanelScript.ReInitMainButtons();
    }


    /// <summary>
    /// Registers a section while definitions load. The first one registered becomes current and is
    /// marked read at once, without the save flag or button refresh that
    /// AddTutorialSectionAlreadyRead would cause. Sections are appended even if their key is
    /// already present.
    /// </summary>
    public static void LoadTutorialSection(TutorialSection tutorialSection)
    {
        if (CurrentTutorialSection == null)
        {
            if (!AlreadyReadTutorialSections.Contains(tutorialSection.Key))
            {
                AlreadyReadTutorialSections.Add(tutorialSection.Key);
            }

            CurrentTutorialSection = tutorialSection;
        }
        TutorialSections.Add(tutorialSection);
    }


    /// <summary>
    /// Linear search that returns the first section with that key, or null when none matches.
    /// </summary>
    public static TutorialSection GetTutorialSectionByKey(string key)
    {
        foreach (var item in TutorialSections)
        {
            if (item.Key == key)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// A section with IsVisibleAlways is visible. Otherwise it is visible when any
    /// IsVisibleByScienceField entry is unlocked for NTSettings.MAIN_OWNER_ID, so an empty list
    /// means hidden.
    /// </summary>
    public static bool IsTutorialSectionVisible(TutorialSection t)
    {
        if (t.IsVisibleAlways)
        {
            return true;
        }

        foreach (var item in t.IsVisibleByScienceField)
        {
            if (MainManager.ScienceManager.IsScienceFieldUnlocked(NTSettings.MAIN_OWNER_ID, item))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Shows t and marks it read. The panel opens on page Pages - 1 when isUseLastPageIndex is true
    /// (a 3-page section opens on index 2) and on page 0 otherwise.
    /// </summary>
    public static void SetCurrentTutorialSection(TutorialSection t, bool isUseLastPageIndex = false)
    {
        CurrentTutorialSection = t;
        AddTutorialSectionAlreadyRead(t);
        MainManager.UIManager.UITutorialPanelScript.ReInitTutorialSection(isUseLastPageIndex ? t.Pages - 1 : 0);
    }

    public static void SetStartTutorial()
    {
        SetTutorialAt("tutorial_start");
    }

    /// <summary>
    /// Unlike SetCurrentTutorialSection, this does not mark the section read; it takes whatever the
    /// key lookup returns, null included, before opening page 0.
    /// </summary>
    public static void SetTutorialAt(string key)
    {
        CurrentTutorialSection = GetTutorialSectionByKey(key);
        MainManager.UIManager.UITutorialPanelScript.ReInitTutorialSection(0);

    }

    /// <summary>
    /// Build-component counterpart of the timed triggers with no delay: the first untriggered
    /// section listing the item's PSIItem.ID is shown and marked, and the scan stops.
    /// </summary>
    public static void CheckTutorialSectionTriggeredByBuildComponent(ItemBuildComponent item)
    {
        foreach (TutorialSection tutorialSection in TutorialSections)
        {
            if (tutorialSection.TriggersBuildComponents.Contains(item.PSIItem.ID) && !IsTutorialSectionAlreadyTriggered(tutorialSection))
            {
                SetCurrentTutorialSection(tutorialSection, false);
                AddTutorialSectionAlreadyTriggered(tutorialSection);
                AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial");
                return;
            }
        }
    }


    /// <summary>
    /// Same as above for a placed BuildComponent, and only when its NTIdentity is the main owner.
    /// </summary>
    public static void CheckTutorialSectionTriggeredByBuildComponentBuildBuild(BuildComponent b)
    {
        foreach (TutorialSection tutorialSection in TutorialSections)
        {
            //Show build tutorial
            if (b.NTIdentity.IsMainOwner() && tutorialSection.TriggersBuildComponentsBuild.Contains(b.ItemBuildComponent.PSIItem.ID) && !IsTutorialSectionAlreadyTriggered(tutorialSection))
            {
                SetCurrentTutorialSection(tutorialSection, false);
                AddTutorialSectionAlreadyTriggered(tutorialSection);
                AudioKeys.PlayWithOutRandom("aui_ui_popuptutorial");
                return;
            }
        }

    }

    /// <summary>
    /// Each of these methods only arms its trigger. The section appears later, once
    /// UpdateTutorialManager has run out the trigger's delay, and calling it again while armed
    /// changes nothing.
    /// </summary>
    public static void CheckTutorialSectionTriggeredByColonistRequest()
    {
        tTriggerColonistRequest.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstCombat()
    {
        tTriggerCombat.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstUpgradedWeapon()
    {
        tTriggerUpgradedWeapons.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstPet()
    {
        tTriggerPet.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstSquad()
    {
        tTriggerSquad.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstPrisoner()
    {
        tTriggerPrisoner.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstStatusController()
    {
        tTriggerStatus.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstTrader()
    {
        tTriggerTrader.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstRoomOccupancy()
    {
        tTriggerRoomOccupancy.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstCommunityRoom()
    {
        tTriggerCommunityRoom.IsStart = true;
    }

    public static void CheckTutorialSectionTriggeredByFirstHospitalRoom()
    {
        tTriggerHospitalRoom.IsStart = true;
    }

    /// <summary>
    /// True restarts the pet countdown at 4 * 60 * 1000 = 240000. False pushes it to its maximum,
    /// which makes UpdateTutorialManager skip it from then on.
    /// </summary>
    public static void StartPetsTutorialInfo(bool isStart)
    {
        if (isStart)
        {
            ntTimerCoolDownPetsStart.ReInit(4 * 60 * 1000);
        }
        else
        {
            ntTimerCoolDownPetsStart.SetMax();
        }
    }
}
