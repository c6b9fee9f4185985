/*
 * Keeps a list of notices to show after loading a save, each tied to a game version. Init
 * registers one entry, and calling it again would add a duplicate. After a load,
 * TryReInitAfterLoad passes every entry whose version the save does not exceed to the after-load
 * panel. A new game only clears that panel. The registered entry's action resets the schedule of
 * every main-owner NPC to its defaults and sends each change as a network state update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LoadAfterManager 
{
    public static List<LoadAfterEntry> LoadAfterEntries = new List<LoadAfterEntry>();

    public class LoadAfterEntry
    {
        /// <summary>
        /// Field default only, overwritten by the object initializer in Init.
        /// </summary>
        public Vector3Int VERSION = new Vector3Int(0, 1, 26);
        public string Msg;
        public string ButtonMsgExit;
        public string ButtonMsgAction0;
        public Action Action0;
    }

    public static void Init()
    {
        var lae = new LoadAfterEntry()
        {
            VERSION = new Vector3Int(0, 1, 30),
            Msg = LanguageManager.GetEntryAndReplaceValues("ui_lae_panel_msg_updatedfoodschedule", new string[] { Settings.ConvertVersionNumWithV(new Vector3Int(0, 1, 30)) }),
            ButtonMsgExit = LanguageManager.GetEntry("ui_lae_panel_button_updatedfoodschedule_exit"),
            ButtonMsgAction0 = LanguageManager.GetEntry("ui_lae_panel_button_updatedfoodschedule_reset"),
            Action0 = ResetAllNpcSchedules
        };
        LoadAfterEntries.Add(lae);
    }

    public static void TryReInitNewGame()
    {
        MainManager.UIManager.UITopMainPanelScript.UITopAfterLoadInfoPanelScript.SetNull();
    }

    public static void TryReInitAfterLoad(Vector3Int saveFileVersion)
    {
        MainManager.UIManager.UITopMainPanelScript.UITopAfterLoadInfoPanelScript.SetNull();

        foreach (LoadAfterEntry loadAfterEntry in LoadAfterEntries)
        {
            // An entry is needed whenever CHECK_VERSION_ABOVE returns false for the save version
            // against the entry's version.
            bool need = Settings.CHECK_VERSION_ABOVE(saveFileVersion, loadAfterEntry.VERSION) == false;
            if (need)
            {
                // ReInit is called once per needed entry, in list order.
                MainManager.UIManager.UITopMainPanelScript.UITopAfterLoadInfoPanelScript.ReInit(loadAfterEntry);

            }
        }

    }

    public static void ResetAllNpcSchedules()
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            // NPCs belonging to any other owner keep their schedules.
            if (npc.NTIdentity.OwnerID != NTSettings.MAIN_OWNER_ID)
            {
                continue;
            }

            // Night workers take the trait's schedule and all others take their creature's own.
            // Each loop stops at the shorter of the two lists, so hours past it keep their current
            // type.
            if (npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.NIGHTWORKER))
            {
                NpcTraitInfo npcTraitInfo = NpcTraitManager.GetNpcTraitInfoByType(NpcTraitManager.TRAIT_TYPE.NIGHTWORKER);
                for (int i = 0; i < npcTraitInfo.NpcTraitStatusInfo.Schedules.Count && i < npc.NpcStatusController.StatusScheduleController.HourTypes.Count; i++)
                {
                    // The cast goes through int, so schedule values map to HOUR_TYPE by numeric
                    // value.
                    npc.NpcStatusController.StatusScheduleController.HourTypes[i] = (StatusScheduleController.HOUR_TYPE)(int)(npcTraitInfo.NpcTraitStatusInfo.Schedules[i]);
                }
            }
            else
            {
                for (int i = 0; i < npc.ItemCreature.PSICreatureStatusInfo.Schedules.Count && i < npc.NpcStatusController.StatusScheduleController.HourTypes.Count; i++)
                {
                    npc.NpcStatusController.StatusScheduleController.HourTypes[i] = (StatusScheduleController.HOUR_TYPE)(int)(npc.ItemCreature.PSICreatureStatusInfo.Schedules[i]);
                }
            }
            npc.UpdateSchedules();

            NTS_StateUpdateNpcSchedule ntsNpcSchedule = new NTS_StateUpdateNpcSchedule()
            {
                NpcID = npc.NTIdentity.ID,
                HourTypes = new byte[24]
            };
            for (int i = 0; i < npc.NpcStatusController.StatusScheduleController.HourTypes.Count; i++)
            {
                ntsNpcSchedule.HourTypes[i] = (byte)(int)npc.NpcStatusController.StatusScheduleController.HourTypes[i];
            }
            // The schedule is applied locally through the same NTS path used for received updates,
            // then queued so other peers get the same data.
            npc.NpcStatusController.NT_ChangeStatusScheduleControllerFromNTS(ntsNpcSchedule);
            MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcSchedule.AddStateUpdate(npc.NTIdentity.ID, ntsNpcSchedule);
        }
    }

}
