using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Main manager for saving and loading all type of stuff.
/// </summary>
public static class SaveAndLoadManager {
    /// <summary>
    /// Save game file location
    /// </summary>
    public static string LOC_SAVE_FILES = "/../saves/savefiles/";
    public const string LOC_SAVE_FILES_OLD = "/../saves/savefiles/";

    /// <summary>
    /// Save pattern location (colonists and startitems)
    /// </summary>
    public static string LOC_SAVE_PATTERNS = "/../saves/savepatterns/";
    public const string LOC_SAVE_PATTERNS_OLD = "/../saves/savepatterns/";
    public const string LOC_SAVE_FOLDER = "/../saves/";

    public const string END_SHEAD = ".achead";
    public const string END_SDATA = ".acdata";
    public const string END_PCOLONISTS = ".acpcol";
    public const string END_PCOLONIST_SINGLE = ".acpcos";
    public const string END_PANIMAL_SINGLE = ".acpans";
    public const string END_PSTARTITEMS = ".acpite";
    public const string DEFAULT_INIT = "default.acinit";


    /// <summary>
    /// The PATTERN_TYPE for selecting a save pattern.
    /// </summary>
    public enum PATTERN_TYPE
    {
        COLONISTS,
        START_ITEMS,
        COLONIST_SINGLE,
        ANIMALS_SINGLE
    }

    /// <summary>
    /// The SAVE_MODE for saving / loading a game.
    /// </summary>
    public enum SAVE_MODE
    {
        DEFAULT,
        AUTO,
        QUICK,
        EXIT
    }

    /// <summary>
    /// Current SaveFileVersion, not string beacuse of easier string compare.
    /// </summary>
    public static Vector3Int CurrentSaveFileVersion;


    /// <summary>
    /// Current name for save pattern.
    /// </summary>
    public static string CurrentSavePatternName = null;

    /// <summary>
    /// Index for current save pattern selected during loading.
    /// </summary>
    public static int CurrentSavePatternIndex = -1;

    //PlayerColors
    public static List<SavePatternPlayerNetworkColors> SavePatternPlayerNetworkColors = new List<SavePatternPlayerNetworkColors>();
    //SaveGameInfos
    public static List<SavePattern> SavePatternsColonists = new List<SavePattern>();
    public static List<SavePattern> SavePatternsStartItems = new List<SavePattern>();
    public static List<SavePattern> SavePatternsColonistSingle = new List<SavePattern>();
    public static List<SavePattern> SavePatternsAnimalSingle = new List<SavePattern>();
    public static List<SavePattern> CurrentSavePatternsMulti = new List<SavePattern>();

    //SaveFileInfos
    public static List<SaveDictInfo> SaveDictInfos = new List<SaveDictInfo>();
    public static List<SaveFileInfo> SaveFileInfos = new List<SaveFileInfo>();
    public static SaveFileInfo CurrentSaveFileInfo = null;
    public static SaveData CurrentSaveData = null;
    public static string CurrentSaveFileName = null;

    //FROM BASIC
    private static Thread saveThread = null;
    public static bool IsSaving = false;
    private static bool treadIsSavingFinished = true;
    private static bool treadIsSavingFailed = false;

    //CLOUD
    private static byte[] threadFileData = null;
    private static byte[] threadFileHead = null;
    private static bool isCloudWriting = false;
    private static bool isCloudHeadStarted = false;
    private static bool isCloudHeadFinished = false;
    private static bool isCloudDataStarted = false;
    private static bool isCloudDataFinished = false;
    private static bool isCloudHeadInfoWritten = false;

    //THREAD
    private static SaveData threadSaveData = null;
    private static SaveHead threadSaveHead = null;
    private static string threadSaveName = null;
    private static string threadPath = null;
    public static void CreateAccountPaths() {
        STCloudManager.TryCreateAccountPaths();
    }
    /// <summary>
    /// Init check, must be called in RT_NetworkStartManager Start method, before everything.
    /// </summary>
    public static void Init() {
        //Check for folders
        if (!Directory.Exists(Application.dataPath + LOC_SAVE_FOLDER)) {
            Settings.SAVE_IS_CREATED_NEW_FOLDER = true;
            Directory.CreateDirectory(Application.dataPath + LOC_SAVE_FOLDER);
        }
        if (!Directory.Exists(Application.dataPath + LOC_SAVE_FILES)) {
            Settings.SAVE_IS_CREATED_NEW_FOLDER = true;
            Directory.CreateDirectory(Application.dataPath + LOC_SAVE_FILES);

            // <temporal>
            TryMoveSaveFiles();
            // <temporal>
        }
        if (!Directory.Exists(Application.dataPath + LOC_SAVE_PATTERNS)) {
            Directory.CreateDirectory(Application.dataPath + LOC_SAVE_PATTERNS);

            // <temporal>
            TryMoveSavePatterns();
            // <temporal>
        }

        //Params
        ReloadSavePatternsColonists();
        ReloadSavePatternsStartItems();
        ReloadSavePatternsColonistSingle();
        ReloadSavePatternsAnimalSingle();
    }

    private static void TryMoveSaveFiles() {
        if (Directory.Exists(Application.dataPath + LOC_SAVE_FILES_OLD)) {
            //Move files to new location
            var di = new DirectoryInfo(Application.dataPath + LOC_SAVE_FILES_OLD);
            // A file that cannot be moved is left where it is. The old folder is deleted only once
            // it is empty.
            var fileInfos = di.GetFiles("*.*");
            foreach (var f in fileInfos) {
                try {
                    f.MoveTo(Application.dataPath + LOC_SAVE_FILES + f.Name);
                } catch {
                }
            }
            //Delete folder manual
            var oldDir = new DirectoryInfo(Application.dataPath + LOC_SAVE_FILES_OLD);
            var remainingFiles = oldDir.GetFiles("*.*");
            if (remainingFiles.Length == 0)
                try {
                    Directory.Delete(Application.dataPath + LOC_SAVE_FILES_OLD);
                } catch {

                }
        }
    }

    private static void TryMoveSavePatterns() {
        if (Directory.Exists(Application.dataPath + LOC_SAVE_PATTERNS_OLD)) {
            //Move files to new location
            var di = new DirectoryInfo(Application.dataPath + LOC_SAVE_PATTERNS_OLD);
            var fileInfos = di.GetFiles("*.*");
            foreach (var f in fileInfos) {
                try {
                    f.MoveTo(Application.dataPath + LOC_SAVE_PATTERNS + f.Name);
                } catch {
                }
            }

            //Delete folder manual
            var oldDir = new DirectoryInfo(Application.dataPath + LOC_SAVE_PATTERNS_OLD);
            var remainingFiles = oldDir.GetFiles("*.*");
            if (remainingFiles.Length == 0)
                try {
                    Directory.Delete(Application.dataPath + LOC_SAVE_PATTERNS_OLD);
                } catch {

                }
        }
    }


    //SAVE ON TIMER
    private static bool IsStatisticsSaveToDo = false;
    private static SyncTimerCoolDown SyncTimerStatisticsSave = new SyncTimerCoolDown(10f);

    private static bool IsInitSaveToDo = false;
    private static SyncTimerCoolDown SyncTimerInitSave = new SyncTimerCoolDown(3f);


    private static bool isAutoSaveEnabled = true;
    private static int lastAutoSaveNumber = 0;

    public static void UpdateSaveAndLoadManager() {
        UpdateSaveThreadStatus();
        UpdateAutoSave();
        UpdateInitSave();
        UpdateStatisticsSave();
    }




    /// <summary>
    /// Each request restarts the cool-down, so a burst of changes causes one statistics write after
    /// the 10 cool-down passes.
    /// </summary>
    public static void SetSaveStatisticsToDo() {
        IsStatisticsSaveToDo = true;
        SyncTimerStatisticsSave.SetMin();
    }

    private static void UpdateStatisticsSave() {
        if (!IsStatisticsSaveToDo)
            return;

        SyncTimerStatisticsSave.UpdateAsync();
        if (SyncTimerStatisticsSave.Check()) {
            SaveStatistics();
        }
    }

    public static void SaveStatistics() {
        // The pending flag is cleared first, so an explicit call also cancels a timed write
        // already queued.
        IsStatisticsSaveToDo = false;
        //Write file
        ItemLoader.SaveStatisticsTotalFile();
        Log.Writeln(Log.INFO, "Statistics saved");
    }




    /// <summary>
    /// This uses the same debounce as statistics, with a 3 cool-down, for the settings file.
    /// </summary>
    public static void SetSaveInitToDo() {
        IsInitSaveToDo = true;
        SyncTimerInitSave.SetMin();
    }

    private static void UpdateInitSave() {
        if (!IsInitSaveToDo)
            return;

        SyncTimerInitSave.UpdateAsync();
        if (SyncTimerInitSave.Check()) {
            IsInitSaveToDo = false;
            //Write file
            ItemLoader.SaveInitFile();
            Log.Writeln(Log.INFO, "Settings saved");
        }
    }


    #region SAVE_AUTO

    /// <summary>
    /// Reinit the autosave (if autosave fails (beacuse of no gameloaded), you need to reinit it if game is loaded)
    /// </summary>
    public static void ReInitAutoSave() {
        isAutoSaveEnabled = true;
        NTTimeManager.ResetAutoSaveFromSettings();
    }

    /// <summary>
    /// Update of AutoSave, SaveNames are 'CurrentWorldName_AutoSave_0' - 'CurrentWorldName_AutoSave_2'
    /// </summary>
    private static void UpdateAutoSave() {
        // Autosave runs only on the server with a scene loaded, and only while enabled.
        // ReInitAutoSave enables it again.
        if (!NTSettings.IS_SCENE_LOADED)
            return;
        if (!isAutoSaveEnabled)
            return;
        if (!NTSettings.IsServer())
            return;

        //AutoSaveToDO?
        if (NTTimeManager.IS_AUTOSAVE_TODO) {

            //Restart since another safe is going on...
            if (IsSaving) {
                return;
            }

            NTTimeManager.IS_AUTOSAVE_TODO = false;
            NTTimeManager.IS_AUTOSAVE_DONE = true;

            //Save
            string cur = CurrentSaveFileName;
            CurrentSaveFileName = TerrainMapManager.WorldName + "_AutoSave_" + lastAutoSaveNumber;
            SaveGame(SAVE_MODE.AUTO);
            CurrentSaveFileName = cur;
            MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ResetButtonsSaveMode();


            //Save index
            lastAutoSaveNumber++;
            if (lastAutoSaveNumber >= 3) {
                lastAutoSaveNumber = 0;
            }
        }
    }
    #endregion
    #region SAVE_EMERGENCY
    /// <summary>
    /// Emergency Save, triples happens automatically we can manuall disable them for debug reasons though!
    /// </summary>
    public static void SaveGameEmergency() {
        if (!NTSettings.IS_SCENE_LOADED)
            return;
        if (IsSaving)
            return;
        if (!NTSettings.IsServer())
            return;

        //Save
        string cur = CurrentSaveFileName;
        // This uses DEFAULT mode with a fixed per-world name, so each emergency save overwrites
        // the previous one for that world.
        CurrentSaveFileName = TerrainMapManager.WorldName + "_EmergencySave";
        SaveGame(SAVE_MODE.DEFAULT);
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ResetButtonsSaveMode();
        CurrentSaveFileName = cur;
    }
    #endregion
    #region SAVE_QUICK




    /// <summary>
    /// Quicksave the game (if not already saving), saveName: 'CurrentWorldName_QuickSave'
    /// </summary>
    public static void SaveGameQuick() {
        if (!NTSettings.IS_SCENE_LOADED)
            return;
        if (IsSaving)
            return;
        if (!NTSettings.IsServer())
            return;

        string cur = CurrentSaveFileName;
        CurrentSaveFileName = TerrainMapManager.WorldName + "_QuickSave";
        SaveGame(SAVE_MODE.QUICK);
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ResetButtonsSaveMode();
        CurrentSaveFileName = cur;
    }
    #endregion
    #region SAVE_EXIT_GAME




    /// <summary>
    /// Quicksave during exit of the game (if not already saving), saveName: 'CurrentWorldName_OnExit'
    /// </summary>
    public static void SaveGameExit() {
        if (!NTSettings.IS_SCENE_LOADED)
            return;
        if (IsSaving)
            return;
        if (!NTSettings.IsServer())
            return;

        string cur = CurrentSaveFileName;
        CurrentSaveFileName = TerrainMapManager.WorldName + "_OnExit";
        SaveGame(SAVE_MODE.EXIT);
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ResetButtonsSaveMode();
        CurrentSaveFileName = cur;
    }
    #endregion
    #region SAVE_PATTERN




    /// <summary>
    /// Is the current save pattern name valid -> valid chars of windows only!
    /// </summary>
    public static bool IsCurrentSavePatternNameValid() {
        bool valid = !String.IsNullOrEmpty(CurrentSavePatternName) && CurrentSavePatternName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        return valid;
    }

    /// <summary>
    /// Select a save pattern multi.
    /// </summary>
    /// <param name="type">The PATTERN_TYPE of the pattern</param>
    /// <param name="index">The index of the pattern of the specified type</param>
    public static void SelectMultiSavePattern(SaveAndLoadManager.PATTERN_TYPE type, int index) {
        SavePattern pattern = null;
        if (type == SaveAndLoadManager.PATTERN_TYPE.COLONISTS) {
            pattern = (index >= 0 && index < SavePatternsColonists.Count) ? SavePatternsColonists[index] : null;
        }
        if (type == SaveAndLoadManager.PATTERN_TYPE.START_ITEMS) {
            pattern = (index >= 0 && index < SavePatternsStartItems.Count) ? SavePatternsStartItems[index] : null;
        }
        if (type == SaveAndLoadManager.PATTERN_TYPE.COLONIST_SINGLE) {
            pattern = (index >= 0 && index < SavePatternsColonistSingle.Count) ? SavePatternsColonistSingle[index] : null;
        }
        if (type == SaveAndLoadManager.PATTERN_TYPE.ANIMALS_SINGLE) {
            pattern = (index >= 0 && index < SavePatternsAnimalSingle.Count) ? SavePatternsAnimalSingle[index] : null;
        }

        //Failsave
        if (pattern == null) {
            return;
        }

        // Each call toggles the pattern in the multi list. Any single selection is cleared so
        // single load and delete actions do nothing while multi mode is active.
        if (CurrentSavePatternsMulti.Contains(pattern)) {
            CurrentSavePatternsMulti.Remove(pattern);
        } else {
            CurrentSavePatternsMulti.Add(pattern);
        }

        //Reset, which one is selected
        CurrentSavePatternName = String.Empty;
        CurrentSavePatternIndex = -1;

        //ReInit
        MainManager.UIManager.UIMainSavePatternPanelScript.SetMultiSelected(CurrentSavePatternsMulti);
    }

    /// <summary>
    /// Is anything selected in multi mode.
    /// </summary>
    /// <returns></returns>
    public static bool IsMultiSavePatternSelected() {
        return CurrentSavePatternsMulti.Count != 0;
    }

    /// <summary>
    /// Disable multi select.
    /// </summary>
    public static void DisableSelectMultiSavePatterns() {
        CurrentSavePatternsMulti.Clear();
    }



    #region SAVE_PATTERN_COLONISTS

    /// <summary>
    /// Save colonist save pattern, input needs to be the save pattern name as string at CurrentSavePatternName.
    /// </summary>
    public static void SaveSavePatternColonists() {
        // The file name is the pattern name plus its type extension. Save, reload and delete build
        // the same path, so a name matches across them.
        string destination = Application.dataPath + LOC_SAVE_PATTERNS + CurrentSavePatternName + END_PCOLONISTS;

        //Create Data
        SavePattern l_Save = new SavePattern {
            Name = CurrentSavePatternName,
            SaveTime = DateTime.Now.Ticks,
        };
        // The arrays are sized by the start limits, and every menu slot up to those limits is
        // saved, filled or not.
        l_Save.SaveNpcInitInfos = new SaveNpcInitInfo[NpcMainManager.MAX_START_NPCS_COUNT];
        l_Save.SaveAnimalInitInfos = new SaveAnimalInitInfo[NpcMainManager.MAX_START_PETS_COUNT];

        //Get Data
        for (int i = 0; i < NpcMainManager.MAX_START_NPCS_COUNT; i++) {
            l_Save.SaveNpcInitInfos[i] = NpcMainManager.NpcMainMenuInitInfos[i].NpcInitInfo.Save();
        }
        for (int i = 0; i < NpcMainManager.MAX_START_PETS_COUNT; i++) {
            l_Save.SaveAnimalInitInfos[i] = NpcMainManager.PetMainMenuInitInfos[i].AnimalInitInfo.Save();
        }

        //Save
        byte[] l_Data = new byte[0];
        SaveT<SavePattern>(l_Save, destination, ref l_Data);
        STCloudManager.TryWriteSavePattern(PATTERN_TYPE.COLONISTS, l_Save, l_Save.Name, l_Data);
        // An existing pattern with the same name, ignoring case, is replaced. Remove(null) returns
        // false when none exists, so a new name is just added.
        SavePatternsColonists.Remove(CheckSavePatternColonistsExists());
        SavePatternsColonists.Add(l_Save);
        // The list is kept newest first by SaveTime, which CurrentSavePatternIndex indexes into.
        SortSavePattersColonists();
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.COLONISTS, SavePatternsColonists);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitSaveSlots();
    }
    public static void AddPatternColonistsFromCloud(SavePattern save) {
        for (int i = 0; i < SavePatternsColonists.Count; i++) {
            if (SavePatternsColonists[i].Name.ToLower() == save.Name.ToLower()) {
                SavePatternsColonists.RemoveAt(i);
            }
        }
        SavePatternsColonists.Add(save);
    }

    /// <summary>
    /// Load selected saved colonist pattern (selection is in CurrentSavePatternIndex var)
    /// </summary>
    public static void LoadSavePatternColonists() {
        // An index outside the list, including the -1 reset value, makes the load a no-op.
        if (CurrentSavePatternIndex < 0 || SavePatternsColonists.Count <= CurrentSavePatternIndex)
            return;

        //Load
        NpcMainManager.LoadStartNpcs(SavePatternsColonists[CurrentSavePatternIndex].SaveNpcInitInfos);
        NpcMainManager.LoadStartPets(SavePatternsColonists[CurrentSavePatternIndex].SaveAnimalInitInfos);

        //Reload UI
        NpcMainManager.ReInitMenu();
    }

    /// <summary>
    /// Delete selected saved colonist pattern from multi list.
    /// </summary>
    public static void DeleteSavePatternsColonistsMulti() {
        // Only patterns of this type are deleted, so one multi list can hold several types. The
        // list is cleared afterward, not during the loop.
        foreach (var pattern in CurrentSavePatternsMulti) {
            if (SavePatternsColonists.Contains(pattern)) {
                DeleteSavePatternColonistsHere(pattern);
            }
        }
        DisableSelectMultiSavePatterns();
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.COLONISTS, SavePatternsColonists);
        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitNull();
    }

    /// <summary>
    /// Delete selected saved colonist pattern (selection is in CurrentSavePatternIndex var)
    /// </summary>
    public static void DeleteSavePatternColonists() {
        if (CurrentSavePatternIndex < 0 || SavePatternsColonists.Count <= CurrentSavePatternIndex)
            return;



        SavePattern pattern = SavePatternsColonists[CurrentSavePatternIndex];
        DeleteSavePatternColonistsHere(pattern);


        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.COLONISTS, SavePatternsColonists);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitNull();
    }

    private static void DeleteSavePatternColonistsHere(SavePattern pattern) {
        if (pattern == null || pattern == null)
            return;

        string destination = Application.dataPath + LOC_SAVE_PATTERNS + pattern.Name + END_PCOLONISTS;

        //Delete
        SavePatternsColonists.Remove(pattern);
        DeleteT(destination);

        STCloudManager.TryDeleteSavePattern(PATTERN_TYPE.COLONISTS, pattern.Name);
    }

    /// <summary>
    /// Check if Current save pattern colonist save name (CurrentSavePatternName) is already existing, return it if yes.
    /// </summary>
    public static SavePattern CheckSavePatternColonistsExists() {
        foreach (var s in SavePatternsColonists) {
            if (s.Name.ToLower() == CurrentSavePatternName.ToLower()) {
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// Recheck all existing save pattern colonists, reload everything!
    /// </summary>
    public static void ReloadSavePatternsColonists() {
        SavePatternsColonists.Clear();

        DirectoryInfo dic = new DirectoryInfo(Application.dataPath + LOC_SAVE_PATTERNS);
        FileInfo[] fileInfos = dic.GetFiles();
        foreach (FileInfo fileInfo in fileInfos) {
            try {
                string destination = Application.dataPath + LOC_SAVE_PATTERNS + fileInfo.Name;
                // All four pattern types share one folder, so each reload keeps only files with
                // its own extension.
                if (!CheckEnding(destination, END_PCOLONISTS))
                    continue;

                SavePattern loadT = LoadT<SavePattern>(destination);
                if (loadT != null) {
                    // The pattern name comes from the file name minus its extension, not from the
                    // stored Name.
                    loadT.Name = fileInfo.Name.Substring(0, fileInfo.Name.Length - END_PCOLONISTS.Length);

                    SavePatternsColonists.Add(loadT);
                }
            } catch {

            }
        }
        SortSavePattersColonists();
    }

    /// <summary>
    /// Sort all save pattern colonists.
    /// </summary>
    public static void SortSavePattersColonists() {
        SavePatternsColonists.Sort((x, y) => y.SaveTime.CompareTo(x.SaveTime));
    }
    #endregion
    #region SAVE_PATTERN_STARTITEMS





    /// <summary>
    /// Save StartItems save pattern, input needs to be the save pattern name as string at CurrentSavePatternName.
    /// </summary>
    public static void SaveSavePatternStartItems() {
        string destination = Application.dataPath + LOC_SAVE_PATTERNS + CurrentSavePatternName + END_PSTARTITEMS;

        //Create data
        SavePattern l_Save = new SavePattern {
            Name = CurrentSavePatternName,
            SaveTime = DateTime.Now.Ticks,
        };
        // One entry is saved for each current start item, so an empty start list saves an empty
        // array.
        l_Save.SaveItemUnits = new SaveItemUnitResource[NpcMainManager.StartItemUnits.Count];

        //Get Data
        for (int i = 0; i < NpcMainManager.StartItemUnits.Count; i++) {
            l_Save.SaveItemUnits[i] = SaveItemUnitResource.ConvertFrom(NpcMainManager.StartItemUnits[i]);
        }

        //Save
        byte[] l_Data = new byte[0];
        SaveT<SavePattern>(l_Save, destination, ref l_Data);
        STCloudManager.TryWriteSavePattern(PATTERN_TYPE.START_ITEMS, l_Save, l_Save.Name, l_Data);
        SavePatternsStartItems.Remove(CheckSavePatternStartItemsExists());
        SavePatternsStartItems.Add(l_Save);
        SortSavePattersStartItems();
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.START_ITEMS, SavePatternsStartItems);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitSaveSlots();
    }
    public static void AddPatternStartItemsFromCloud(SavePattern save) {
        for (int i = 0; i < SavePatternsStartItems.Count; i++) {
            if (SavePatternsStartItems[i].Name.ToLower() == save.Name.ToLower())
                SavePatternsStartItems.RemoveAt(i);
        }
        SavePatternsStartItems.Add(save);
    }

    /// <summary>
    /// Load selected saved StartItems pattern (selection is in CurrentSavePatternIndex var)
    /// </summary>
    public static void LoadSavePatternStartItems() {
        if (CurrentSavePatternIndex < 0 || SavePatternsStartItems.Count <= CurrentSavePatternIndex)
            return;

        //Load
        NpcMainManager.ReloadStartItems(SavePatternsStartItems[CurrentSavePatternIndex].SaveItemUnits);

        //Reload UI
        NpcMainManager.ReInitMenu();
    }


    /// <summary>
    /// Delete selected saved StartItems pattern from multi list.
    /// </summary>
    public static void DeleteSavePatternStartItemsMutli() {
        foreach (var pattern in CurrentSavePatternsMulti) {
            if (SavePatternsStartItems.Contains(pattern)) {
                DeleteSavePatternStartItemsHere(pattern);
            }
        }
        DisableSelectMultiSavePatterns();
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.START_ITEMS, SavePatternsStartItems);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitNull();
    }

    /// <summary>
    /// Delete selected saved StartItems pattern (selection is in CurrentSavePatternIndex var)
    /// </summary>
    public static void DeleteSavePatternStartItems() {
        if (CurrentSavePatternIndex < 0 || SavePatternsStartItems.Count <= CurrentSavePatternIndex)
            return;



        SavePattern pattern = SavePatternsStartItems[CurrentSavePatternIndex];
        DeleteSavePatternStartItemsHere(pattern);


        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.START_ITEMS, SavePatternsStartItems);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitNull();
    }
    private static void DeleteSavePatternStartItemsHere(SavePattern pattern) {
        if (pattern == null)
            return;

        string destination = Application.dataPath + LOC_SAVE_PATTERNS + pattern.Name + END_PSTARTITEMS;

        //Delete
        SavePatternsStartItems.Remove(pattern);
        DeleteT(destination);
        STCloudManager.TryDeleteSavePattern(PATTERN_TYPE.START_ITEMS, pattern.Name);
    }

    /// <summary>
    /// Check if Current save pattern StartItems save name (CurrentSavePatternName) is already existing, return it if yes.
    /// </summary>
    public static SavePattern CheckSavePatternStartItemsExists() {
        foreach (var s in SavePatternsStartItems) {
            if (s.Name.ToLower() == CurrentSavePatternName.ToLower()) {
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// Recheck all existing save pattern StartItems, reload everything!
    /// </summary>
    public static void ReloadSavePatternsStartItems() {
        SavePatternsStartItems.Clear();

        DirectoryInfo dic = new DirectoryInfo(Application.dataPath + LOC_SAVE_PATTERNS);
        FileInfo[] fileInfos = dic.GetFiles();
        foreach (FileInfo fileInfo in fileInfos) {
            try {
                string destination = Application.dataPath + LOC_SAVE_PATTERNS + fileInfo.Name;
                if (!CheckEnding(destination, END_PSTARTITEMS))
                    continue;

                SavePattern loadT = LoadT<SavePattern>(destination);
                if (loadT != null) {
                    loadT.Name = fileInfo.Name.Substring(0, fileInfo.Name.Length - END_PSTARTITEMS.Length);

                    SavePatternsStartItems.Add(loadT);
                }
            } catch {

            }
        }
        SortSavePattersStartItems();
    }

    /// <summary>
    /// Sort all save pattern StartItems.
    /// </summary>
    public static void SortSavePattersStartItems() {
        SavePatternsStartItems.Sort((x, y) => y.SaveTime.CompareTo(x.SaveTime));
    }
    #endregion
    #region SAVE_PATTERN_COLONIST_SINGLE

    /// <summary>
    /// Save colonist single save pattern, input needs to be the save pattern name as string at CurrentSavePatternName.
    /// </summary>
    public static void SaveSavePatternColonistSingle() {
        string destination = Application.dataPath + LOC_SAVE_PATTERNS + CurrentSavePatternName + END_PCOLONIST_SINGLE;

        //Create Data
        SavePattern l_Save = new SavePattern {
            Name = CurrentSavePatternName,
            SaveTime = DateTime.Now.Ticks,
        };
        // A single-colonist pattern always holds exactly one entry. LoadSavePatternColonistSingle
        // reads index 0.
        l_Save.SaveNpcInitInfos = new SaveNpcInitInfo[1];

        //Get Data
        l_Save.SaveNpcInitInfos[0] = MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.NpcMainMenuInitInfo.NpcInitInfo.Save();

        //Save
        byte[] l_Data = new byte[0];
        SaveT<SavePattern>(l_Save, destination, ref l_Data);
        STCloudManager.TryWriteSavePattern(PATTERN_TYPE.COLONIST_SINGLE, l_Save, l_Save.Name, l_Data);
        SavePatternsColonistSingle.Remove(CheckSavePatternColonistSingleExists());
        SavePatternsColonistSingle.Add(l_Save);
        SortSavePattersColonistSingle();
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.COLONIST_SINGLE, SavePatternsColonistSingle);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitSaveSlots();
    }

    public static void AddPatternColonistSingleFromCloud(SavePattern save) {
        for (int i = 0; i < SavePatternsColonistSingle.Count; i++) {
            if (SavePatternsColonistSingle[i].Name.ToLower() == save.Name.ToLower())
                SavePatternsColonistSingle.RemoveAt(i);
        }
        SavePatternsColonistSingle.Add(save);
    }

    /// <summary>
    /// Load selected saved colonist pattern (selection is in CurrentSavePatternIndex var)
    /// </summary>
    public static void LoadSavePatternColonistSingle() {
        if (CurrentSavePatternIndex < 0 || SavePatternsColonistSingle.Count <= CurrentSavePatternIndex)
            return;

        //Load
        NpcMainManager.LoadStartNpc(SavePatternsColonistSingle[CurrentSavePatternIndex].SaveNpcInitInfos[0], 
            NpcMainManager.GetIndexOfNpcMainMenuInitInfo(
                MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.
                UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.
                NpcMainMenuInitInfo));

        //Reload UI
        NpcMainManager.UpdateNpcUI();
    }

    /// <summary>
    /// Delete selected saved colonist single pattern from multi list.
    /// </summary>
    public static void DeleteSavePatternColonistSingleMulti() {
        foreach (var pattern in CurrentSavePatternsMulti) {
            if (SavePatternsColonistSingle.Contains(pattern)) {
                DeleteSavePatternColonistSingleHere(pattern);
            }
        }
        DisableSelectMultiSavePatterns();
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.COLONIST_SINGLE, SavePatternsColonistSingle);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitNull();
    }

    /// <summary>
    /// Delete selected saved colonist single pattern (selection is in CurrentSavePatternIndex var)
    /// </summary>
    public static void DeleteSavePatternColonistSingle() {
        if (CurrentSavePatternIndex < 0 || SavePatternsColonistSingle.Count <= CurrentSavePatternIndex)
            return;



        SavePattern pattern = SavePatternsColonistSingle[CurrentSavePatternIndex];
        DeleteSavePatternColonistSingleHere(pattern);



        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.COLONIST_SINGLE, SavePatternsColonistSingle);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitNull();
    }
    public static void DeleteSavePatternColonistSingleHere(SavePattern pattern) {
        if (pattern == null)
            return;
        string destination = Application.dataPath + LOC_SAVE_PATTERNS + pattern.Name + END_PCOLONIST_SINGLE;
        //Delete
        SavePatternsColonistSingle.Remove(pattern);
        DeleteT(destination);

        STCloudManager.TryDeleteSavePattern(PATTERN_TYPE.COLONIST_SINGLE, pattern.Name);
    }

    /// <summary>
    /// Check if Current save pattern colonist single save name (CurrentSavePatternName) is already existing, return it if yes.
    /// </summary>
    public static SavePattern CheckSavePatternColonistSingleExists() {
        foreach (var s in SavePatternsColonistSingle) {
            if (s.Name.ToLower() == CurrentSavePatternName.ToLower()) {
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// Recheck all existing save pattern colonist singles, reload everything!
    /// </summary>
    public static void ReloadSavePatternsColonistSingle() {
        SavePatternsColonistSingle.Clear();

        DirectoryInfo dic = new DirectoryInfo(Application.dataPath + LOC_SAVE_PATTERNS);
        FileInfo[] fileInfos = dic.GetFiles();
        foreach (FileInfo fileInfo in fileInfos) {
            try {
                string destination = Application.dataPath + LOC_SAVE_PATTERNS + fileInfo.Name;
                if (!CheckEnding(destination, END_PCOLONIST_SINGLE))
                    continue;

                SavePattern loadT = LoadT<SavePattern>(destination);
                if (loadT != null) {
                    loadT.Name = fileInfo.Name.Substring(0, fileInfo.Name.Length - END_PCOLONIST_SINGLE.Length);

                    SavePatternsColonistSingle.Add(loadT);
                }
            } catch {

            }
        }
        SortSavePattersColonistSingle();
    }

    /// <summary>
    /// Sort all save pattern colonist singles.
    /// </summary>
    public static void SortSavePattersColonistSingle() {
        SavePatternsColonistSingle.Sort((x, y) => y.SaveTime.CompareTo(x.SaveTime));
    }
    #endregion
    #region SAVE_PATTERN_ANIMAL_SINGLE






    /// <summary>
    /// Save AnimalSingle save pattern, input needs to be the save pattern name as string at CurrentSavePatternName.
    /// </summary>
    public static void SaveSavePatternAnimalSingle() {
        string destination = Application.dataPath + LOC_SAVE_PATTERNS + CurrentSavePatternName + END_PANIMAL_SINGLE;

        //Create Data
        SavePattern l_Save = new SavePattern {
            Name = CurrentSavePatternName,
            SaveTime = DateTime.Now.Ticks,
        };
        // A single-animal pattern always holds exactly one entry, and the loader reads index 0.
        l_Save.SaveAnimalInitInfos = new SaveAnimalInitInfo[1];

        //Get Data
        l_Save.SaveAnimalInitInfos[0] = MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistPetEditPanelScript.PetMainMenuInitInfo.AnimalInitInfo.Save();

        //Save
        byte[] l_Data = new byte[0];
        SaveT<SavePattern>(l_Save, destination, ref l_Data);
        STCloudManager.TryWriteSavePattern(PATTERN_TYPE.ANIMALS_SINGLE, l_Save, l_Save.Name, l_Data);
        SavePatternsAnimalSingle.Remove(CheckSavePatternAnimalSingleExists());
        SavePatternsAnimalSingle.Add(l_Save);
        SortSavePattersAnimalSingle();
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.ANIMALS_SINGLE, SavePatternsAnimalSingle);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitSaveSlots();
    }

    public static void AddPatternAnimalSingleFromCloud(SavePattern save) {
        for (int i = 0; i < SavePatternsAnimalSingle.Count; i++) {
            if (SavePatternsAnimalSingle[i].Name.ToLower() == save.Name.ToLower())
                SavePatternsAnimalSingle.RemoveAt(i);
        }
        SavePatternsAnimalSingle.Add(save);
    }

    /// <summary>
    /// Load selected saved colonist pattern (selection is in CurrentSavePatternIndex var)
    /// </summary>
    public static void LoadSavePatternAnimalSingle() {
        if (CurrentSavePatternIndex < 0 || SavePatternsAnimalSingle.Count <= CurrentSavePatternIndex)
            return;

        //Load
        NpcMainManager.LoadStartPet(SavePatternsAnimalSingle[CurrentSavePatternIndex].SaveAnimalInitInfos[0],
            NpcMainManager.GetIndexOfPetMainMenuInitInfo(
                MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.
                UINewGameColonistsPanelScript.UINewGameColonistPetEditPanelScript.
                PetMainMenuInitInfo));

        //Reload UI
        NpcMainManager.UpdateNpcUI();
    }

    /// <summary>
    /// Delete selected saved colonist AnimalSingle pattern from multi list.
    /// </summary>
    public static void DeleteSavePatternAnimalSingleMulti() {
        foreach (var pattern in CurrentSavePatternsMulti) {
            if (SavePatternsAnimalSingle.Contains(pattern)) {
                DeleteSavePatternAnimalSingleHere(pattern);
            }
        }
        DisableSelectMultiSavePatterns();
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.ANIMALS_SINGLE, SavePatternsAnimalSingle);

        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitNull();
    }

    /// <summary>
    /// Delete selected saved animal single pattern (selection is in CurrentSavePatternIndex var)
    /// </summary>
    public static void DeleteSavePatternAnimalSingle() {
        if (CurrentSavePatternIndex < 0 || SavePatternsAnimalSingle.Count <= CurrentSavePatternIndex)
            return;
        SavePattern pattern = SavePatternsAnimalSingle[CurrentSavePatternIndex];
        DeleteSavePatternAnimalSingleHere(pattern);
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.ANIMALS_SINGLE, SavePatternsAnimalSingle);
        //Reload UI
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInitNull();
    }
    public static void DeleteSavePatternAnimalSingleHere(SavePattern pattern) {
        if (pattern == null)
            return;
        string destination = Application.dataPath + LOC_SAVE_PATTERNS + pattern.Name + END_PANIMAL_SINGLE;
        //Delete
        SavePatternsAnimalSingle.Remove(pattern);
        DeleteT(destination);

        STCloudManager.TryDeleteSavePattern(PATTERN_TYPE.ANIMALS_SINGLE, pattern.Name);
    }

    /// <summary>
    /// Check if Current save pattern AnimalSingle save name (CurrentSavePatternName) is already existing, return it if yes.
    /// </summary>
    public static SavePattern CheckSavePatternAnimalSingleExists() {
        foreach (var s in SavePatternsAnimalSingle) {
            if (s.Name.ToLower() == CurrentSavePatternName.ToLower()) {
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// Recheck all existing save pattern AnimalSingles, reload everything!
    /// </summary>
    public static void ReloadSavePatternsAnimalSingle() {
        SavePatternsAnimalSingle.Clear();

        DirectoryInfo dic = new DirectoryInfo(Application.dataPath + LOC_SAVE_PATTERNS);
        FileInfo[] fileInfos = dic.GetFiles();
        foreach (FileInfo fileInfo in fileInfos) {
            try {
                string destination = Application.dataPath + LOC_SAVE_PATTERNS + fileInfo.Name;
                if (!CheckEnding(destination, END_PANIMAL_SINGLE))
                    continue;

                SavePattern loadT = LoadT<SavePattern>(destination);
                if (loadT != null) {
                    loadT.Name = fileInfo.Name.Substring(0, fileInfo.Name.Length - END_PANIMAL_SINGLE.Length);

                    SavePatternsAnimalSingle.Add(loadT);
                }
            } catch {

            }
        }
        SortSavePattersAnimalSingle();
    }

    /// <summary>
    /// Sort all save pattern AnimalSingles.
    /// </summary>
    public static void SortSavePattersAnimalSingle() {
        SavePatternsAnimalSingle.Sort((x, y) => y.SaveTime.CompareTo(x.SaveTime));
    }
    #endregion
    #endregion
    #region SAVE




    //////////////


    /// <summary>
    /// Check if Current save save name (CurrentSaveFileName) is already existing (case insensitive), return true if yes.
    /// </summary>
    public static bool CheckOfOverwriteExistingFile() {
        if (string.IsNullOrEmpty(CurrentSaveFileName))
            return false;

        foreach (SaveFileInfo s in SaveFileInfos) {
            // This check ignores case, but CheckIfSaveInfoExists matches exactly, so names
            // differing only in case count here as an overwrite.
            if (s.SaveHead.Name.ToLower() == CurrentSaveFileName.ToLower()) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Is the current save file name valid -> valid chars of windows only!
    /// </summary>
    public static bool IsCurrentFileNameValid() {
        bool valid = (!String.IsNullOrEmpty(CurrentSaveFileName) && CurrentSaveFileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0);
        return valid;
    }

    #region SAVE_THREAD
    /// <summary>
    /// Save file by file manual THREAD Method, should not be called directly only from other methods!
    /// </summary>
    public static void SaveThread() {
        try {

        //SAVE FILE

        string d_Destination = threadPath + LOC_SAVE_FILES + threadSaveName + END_SDATA;
        // This runs on the worker thread, so it touches only the thread* fields that SaveGame
        // filled on the main thread. The data file is written before the head because the head
        // stores the data's sizes.
        string s_Data = JsonUtility.ToJson(threadSaveData);
        byte[] gzip_Data = Compress(s_Data);

        using (FileStream s = new FileStream(d_Destination, FileMode.Create)) {
            s.Write(gzip_Data, 0, gzip_Data.Length);
        }

        //SAVE HEAD
        string destination = threadPath + LOC_SAVE_FILES + threadSaveName + END_SHEAD;

        // FileSizeC is the compressed byte count and FileSizeD is the JSON character count. For
        // example, 200000 characters of JSON that gzip to 30000 bytes give FileSizeC 30000 and
        // FileSizeD 200000.
        threadSaveHead.FileSizeC = gzip_Data.Length;
        threadSaveHead.FileSizeD = s_Data.Length;

        // The head's own sizes are not recorded anywhere. The cloud step passes
        // threadFileHead.Length separately.
        string json = JsonUtility.ToJson(threadSaveHead);
        byte[] gzip = Compress(json);


        using (FileStream s = new FileStream(destination, FileMode.Create)) {
            s.Write(gzip, 0, gzip.Length);
        }


        // The worker sets the finished flag only after both compressed buffers are assigned, or
        // after a failed write, which turns the cloud upload off. UpdateSaveThreadStatus treats
        // the flag as its signal that threadFileHead and threadFileData can be read for the cloud
        // upload.
        threadFileData = gzip_Data;
        threadFileHead = gzip;
        } catch (Exception e) {
            isCloudWriting = false;
            treadIsSavingFailed = true;
            Debug.LogException(e);
        } finally {
            treadIsSavingFinished = true;
        }

    }
    /// <summary>
    /// This runs every frame from UpdateSaveAndLoadManager. It does nothing while the worker is
    /// still running or nothing was started. Local bookkeeping happens only after the cloud upload
    /// stops reporting work.
    /// </summary>
    private static void UpdateSaveThreadStatus() {
        if (!treadIsSavingFinished || saveThread == null)
            return;

        //Is cloud stuff finished?
        if (UpdateCloudStatus())
            return;

        // A save whose files could not be written is neither listed nor shown as saved.
        if (treadIsSavingFailed) {
            treadIsSavingFailed = false;
            IsSaving = false;
            saveThread = null;
            return;
        }

        //Update SaveInfo
        SaveFileInfo check = CheckIfSaveInfoExists(threadSaveName);
        if (check != null) {
            SaveFileInfos.Remove(check);
            TryDeleteSaveDict(check);
        }
        check = AddSaveFileInfo(threadSaveHead);
        TryAddSaveDict(check);
        // This records whether a cloud upload was attempted for this save, not whether it
        // succeeded.
        check.IsCloudSync = isCloudWriting;

        //Also here: Close everything up
        IsSaving = false;
        // Clearing IsSaving and saveThread here, not on the worker, is what lets the next SaveGame
        // call start.
        saveThread = null;


        threadSaveData = null;
        threadSaveHead = null;
        threadSaveName = null;
        threadPath = null;

        //Success info
        SortSaveDictList();
        SortSaveInfoList();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ResetButtonsSaveMode();
        SelectSaveFile(check);

        Log.Writeln(Log.LOAD, "Game succsesfully saved!");
        MainManager.UIManager.UISavingInfoPanelScript.SetSavingFinished();
    }

    /// <summary>
    /// This is a per-frame state machine: head upload, then data upload, then cloud bookkeeping. It
    /// returns true only while waiting on STCloudManager. Returning false ends the save on the
    /// local side.
    /// </summary>
    private static bool UpdateCloudStatus() {
        if (isCloudWriting) {
            if (!isCloudHeadStarted) {
                Log.Writeln(Log.CLOUD, "CloudWriteHead: Start");
                isCloudHeadStarted = true;


                // Each upload is prepared and started once, guarded by its Started flag, because
                // this method is called on every frame.
                STCloudManager.PrepareCloudWrite();
                STCloudManager.WriteToCloudAsync(threadSaveName + END_SHEAD, threadFileHead);

            }
            isCloudHeadFinished = STCloudManager.IsCloudWriteFinished;

            if (!isCloudHeadFinished)
                return true;

            // If the head upload fails, the data upload is never started and the save still
            // finishes locally.
            if (!STCloudManager.IsCloudWriteValid) {
                Log.Writeln(Log.ERROR, "CloudWriteCHead: not possible" + STCloudManager.ResultCloudWrite);
                return false;
            }

            // The completion message is logged only once even though this branch is passed on
            // every following frame.
            if (!isCloudHeadInfoWritten) {
                isCloudHeadInfoWritten = true;
                Log.Writeln(Log.CLOUD, "CloudWriteHead: Complete | " + STCloudManager.ResultCloudWrite);
            }

            if (!isCloudDataStarted) {
                Log.Writeln(Log.CLOUD, "CloudWriteData: Start");
                isCloudDataStarted = true;
                STCloudManager.PrepareCloudWrite();
                STCloudManager.WriteToCloudAsync(threadSaveName + END_SDATA, threadFileData);
            }
            isCloudDataFinished = STCloudManager.IsCloudWriteFinished;
            if (!isCloudDataFinished)
                return true;


            // Cloud save info is added only after both files report finished. The stored sizes are
            // the compressed lengths.
            STCloudManager.AddSTCloudSaveInfo(threadSaveName, threadSaveHead, threadFileHead.Length, threadFileData.Length);

            Log.Writeln(Log.CLOUD, "CloudWriteData: Complete | " + STCloudManager.ResultCloudWrite);


            STCloudManager.TryDeleteCloudSaveFilesOverMax();
            return false;
        } else {
            return false;
        }
    }
    #endregion

    public static void TryCreateSaveName(string name) {
        CurrentSaveFileName = name;
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SetInputFieldText(CurrentSaveFileName);
    }
    /// <summary>
    /// Try to save the and overwrite the current file (if already started saving, will not work), input needs to be the save file name as string at CurrentSaveFileName.
    /// </summary>
    public static void SaveGame(SAVE_MODE saveMode = SAVE_MODE.DEFAULT) {
        // There is only one save at a time. A null, empty or invalid name, or a save still in
        // progress, makes this a silent no-op.
        if (CurrentSaveFileName == null || IsSaving || !IsCurrentFileNameValid())
            return;

        //Save additional (must be!)
        SaveStatistics();

        MainManager.UIManager.UISavingInfoPanelScript.SetSaving(saveMode);

        //Init Headers
        threadSaveData = new SaveData();
        threadSaveHead = new SaveHead();
        // The name and data path are copied into fields here, on the main thread. The worker
        // cannot call Unity APIs, and callers restore CurrentSaveFileName right after this
        // returns.
        threadSaveName = CurrentSaveFileName;
        threadPath = Application.dataPath;

        // The head and data are gathered on the main thread, because they read scene state and
        // take a screenshot. Only the serialization and file writing go to the worker.
        InitHead(threadSaveHead);
        InitData(threadSaveData);

        // This is set before the thread starts, so the auto, quick, exit and emergency guards
        // reject overlapping saves at once.
        IsSaving = true;
        treadIsSavingFinished = false;


        //CloudSave
        isCloudWriting = STCloudManager.IsCloudEnabled();
        isCloudHeadStarted = false;
        isCloudHeadFinished = false;
        isCloudDataStarted = false;
        isCloudDataFinished = false;
        isCloudHeadInfoWritten = false;

        //Start Thread
        saveThread = new Thread(SaveThread);
        saveThread.Start();

        // This yields the rest of the time slice so the worker can begin. It does not wait for the
        // worker to finish.
        Thread.Sleep(0);

    }

    /// <summary>
    /// Check if save is already existing
    /// </summary>
    /// <param name="name">Name of save</param>
    private static SaveFileInfo CheckIfSaveInfoExists(string name) {
        foreach (SaveFileInfo info in SaveFileInfos) {
            if (info.SaveHead.Name == name)
                return info;
        }
        return null;
    }

    /// <summary>
    /// Initialise save header / meta infos
    /// </summary>
    /// <param name="saveHead">SaveHead</param>
    private static void InitHead(SaveHead saveHead) {
        // This reads CurrentSaveFileName, so callers must set the name before SaveGame.
        saveHead.Name = CurrentSaveFileName;
        saveHead.Version = Settings.GetVersionStr();
        saveHead.WorldName = TerrainMapManager.WorldName;
        saveHead.SBWorldName = SBString.Save(TerrainMapManager.WorldName);
        saveHead.RealTime = DateTime.Now.Ticks;

        saveHead.Date = NTTimeManager.GetDateRL() + " " + NTTimeManager.GetNowRL();
        saveHead.Days = NTTimeManager.TimeAndDateString;
        // Play time is the current session plus the time stored from earlier loads.
        saveHead.PlayTime = NTTimeManager.NTTimeAlways + NTTimeManager.NTTimeSavePlayed;

        //ScreenShot
        saveHead.ImageSave = MainManager.ScreenShotCam.TakeShotTexSave().EncodeToPNG();

        //Basic Save Stuff
        saveHead.ColonistsCount = NpcManager.NpcsMainPlayer.Count;
        saveHead.Sciences = MainManager.ScienceManager.GetCountResearchedSciences(0);
        saveHead.MapSize = TerrainMapManager.CURRENT_MAP_SIZE;

        //NetworkStuff
        saveHead.SaveNTSettings = new SaveNTSettings {
            NTIdentityID = NTIdentityManager.NT_IDENTITY_ID
        };

        // This is returned while another save runs, leaving IS_AUTOSAVE_TODO set so the autosave
        // is retried on a later frame.
        saveHead.SaveNTPlayers = new SaveNTPlayers[MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count];

        //Check Demo mode
        saveHead.IsDemoSaveFile = Settings.IS_DEMOMODE;

        int i = 0;
        foreach (var ntClient in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients) {
            saveHead.SaveNTPlayers[i] = new SaveNTPlayers {
                Name = ntClient.Value.Name,
                SBName = SBString.Save(ntClient.Value.Name),
                IndividualPlayerID = 0,
                OwnerID = ntClient.Value.ID,

            };
            i++;
        }
    }

    /// <summary>
    /// This restores names from their SB copies. A world name that is still empty or holds invalid
    /// file name characters becomes Settings.UNKNOWN, because it is used as a file prefix.
    /// </summary>
    public static void CheckSaveHead(SaveHead saveHead) {
        //Clean Invalid world name
        saveHead.WorldName = SBString.Load(saveHead.SBWorldName, saveHead.WorldName);
        for (int i = 0; i < saveHead.SaveNTPlayers.Length; i++) {
            saveHead.SaveNTPlayers[i].Name = SBString.Load(saveHead.SaveNTPlayers[i].SBName, saveHead.SaveNTPlayers[i].Name);
        }



        bool valid = (!String.IsNullOrEmpty(saveHead.WorldName) && saveHead.WorldName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0);

        if (!valid)
            saveHead.WorldName = Settings.UNKNOWN;
    }

    /// <summary>
    /// Initialise save data
    /// </summary>
    /// <param name="saveData">SaveData</param>
    private static void InitData(SaveData saveData) {
        //Save Data
        SaveFunctions.CreateSaves(saveData);
    }

    public static IEnumerator TryFormatSaveInfosMain() {
        //Get all save files, make them in new style if not
        DirectoryInfo dic = new DirectoryInfo(Application.dataPath + LOC_SAVE_FILES);
        FileInfo[] fileInfos = dic.GetFiles();

        int saveFileCount = 0;

        foreach (FileInfo fileInfo in fileInfos) {
            bool fileFound = false;
            try {
                string path = Application.dataPath + LOC_SAVE_FILES + fileInfo.Name;

                if (!CheckEnding(path, END_SHEAD))
                    continue;

                saveFileCount++;
                fileFound = true;

                //Load basic info
                SaveHead saveHead = LoadT<SaveHead>(path);
                // This runs before the null check, so a missing or unreadable head throws and the
                // empty catch skips the file.
                CheckSaveHead(saveHead);

                //Reformat if neccessary
                if (saveHead != null) {
                    // The prefix comes from the head's world name after CheckSaveHead, so invalid
                    // names are grouped under Settings.UNKNOWN.
                    string worldPrefix = saveHead.WorldName; //CHANGED FROM TERRAINMAPMANAGER.WORLDNAME TO SAVEHEAD
                    string checkName = worldPrefix + "_";

                    //Already prefixed?
                    if (CheckStart(fileInfo.Name, checkName)) {
                        continue;
                    } else {
                        //Change head filename
                        string s_to = Application.dataPath + LOC_SAVE_FILES + fileInfo.Name;
                        // The head and data files get the same "<WorldName>_" prefix, for example
                        // Save1.achead becomes Vale_Save1.achead and Save1.acdata becomes
                        // Vale_Save1.acdata.
                        string s_to_new = Application.dataPath + LOC_SAVE_FILES + checkName + fileInfo.Name;
                        // ReplaceEnding swaps by length. It works here because .achead and .acdata
                        // are both seven characters.
                        string st_from = Application.dataPath + LOC_SAVE_FILES + ReplaceEnding(fileInfo.Name, END_SDATA);
                        string st_from_new = Application.dataPath + LOC_SAVE_FILES + checkName + ReplaceEnding(fileInfo.Name, END_SDATA);

                        //Move if target does not exist!
                        if (!File.Exists(s_to_new) && !File.Exists(st_from_new)) {
                            File.Move(s_to, s_to_new);
                            File.Move(st_from, st_from_new);
                        } else {
                            continue;
                        }
                    }
                }
            } catch {

            }

            // A progress message is yielded only for head files. Every iteration still yields a
            // frame so a large folder does not block.
            if (fileFound)
                yield return MainManager.CreateMsg("Check save files [" + saveFileCount + "]...", 0.9f);

            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Here is an example: "Save1" with "Vale" gives "Vale_Save1".
    /// </summary>
    public static string AddWorldPreFix2(string name, string worldPrefix) {
        string DUMMY = worldPrefix + "_";
        return DUMMY + name;
    }
    /// <summary>
    /// Here is an example: name "Vale_Save1" with prefix "Vale" gives "Save1". It returns empty
    /// when the prefix plus "_" is longer than the name. It does not check that the name really
    /// starts with the prefix.
    /// </summary>
    public static string RemoveWorldPreFix2(string name, string worldPrefix) {
        string DUMMY = worldPrefix + "_";

        if (DUMMY.Length > name.Length)
            return String.Empty;
        return name.Substring(DUMMY.Length, name.Length - DUMMY.Length);
    }

    /// <summary>
    /// Both branches currently do the same reload. Deletion of incompatible files depends on
    /// SAVE_IS_DELETEALL inside ReloadSaveInfosMain.
    /// </summary>
    public static IEnumerator InitSaveAndLoadManagerOnStart() {
        if (Settings.SAVE_IS_DELETEALL) {

            //Delete Files
            yield return ReloadSaveInfosMain();

        } else {

            //Faster
            yield return ReloadSaveInfosMain();
        }
    }


    /// <summary>
    /// Reload all save file infos, enumerator
    /// </summary>
    private static IEnumerator ReloadSaveInfosMain() {
        //Clear lists
        SaveDictInfos.Clear();
        SaveFileInfos.Clear();

        //Get all save files, make them in new style if not
        DirectoryInfo dic = new DirectoryInfo(Application.dataPath + LOC_SAVE_FILES);
        FileInfo[] fileInfos = dic.GetFiles();

        int saveFileCount = 0;

        foreach (FileInfo fileInfo in fileInfos) {
            bool fileFound = false;
            try {
                string destination = Application.dataPath + LOC_SAVE_FILES + fileInfo.Name;
                if (!CheckEnding(destination, END_SHEAD))
                    continue;

                //Load basic info
                SaveHead loadT = LoadT<SaveHead>(destination);
                CheckSaveHead(loadT);
                if (loadT != null) {
                    string worldPrefix = loadT.WorldName;
                    string worldPrefixNew = worldPrefix + "_";

                    // Only files whose name starts with "<WorldName>_" are listed. Unprefixed
                    // files are expected to be handled by TryFormatSaveInfosMain first.
                    if (!CheckStart(fileInfo.Name, worldPrefixNew))
                        continue;

                    string version = loadT.Version;
                    // Heads older than VERSION_SAVEFILES_ALLOWED are hidden. They are deleted,
                    // head and data together, only when SAVE_IS_DELETEALL is set.
                    if (!Settings.CHECK_VERSION_ABOVE(Settings.ConvertVersionStr(version), Settings.VERSION_SAVEFILES_ALLOWED)) {
                        //Delete if not compatible
                        if (Settings.SAVE_IS_DELETEALL) {
                            File.Delete(destination);
                            // The data path is the head path with .achead cut off and .acdata
                            // appended, for example Vale_Save1.achead gives Vale_Save1.acdata.
                            File.Delete(destination.Substring(0, destination.Length - END_SHEAD.Length) + END_SDATA);
                        }
                        continue;
                    }

                    //Check demomode stuff
                    if (Settings.IS_DEMOMODE && !loadT.IsDemoSaveFile)
                        continue;
                    if (!Settings.IS_DEMOMODE && loadT.IsDemoSaveFile)
                        continue;

                    //In ALL cases
                    loadT.Name = fileInfo.Name.Substring(0, fileInfo.Name.Length - END_SHEAD.Length);
                    SaveFileInfo m_Save = AddSaveFileInfo(loadT);
                    TryAddSaveDict(m_Save);

                    //On data append
                    fileFound = true;
                    saveFileCount++;
                }
            } catch {

            }

            if (fileFound)
                yield return MainManager.CreateMsg("Load save files [" + saveFileCount + "]...", 0.9f);
        }


        //Sort
        SortSaveInfoList();
        SortSaveDictList();

        yield break;
    }

    /// <summary>
    /// Must be called at the end of NTParamManager.ChangeParameterToMainMenu() startup method.
    /// </summary>
    /// <returns></returns>
    public static IEnumerator FinishSaveAndLoadManagerOnStart() {
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();

        //SAVE PATTERNS ETC ONLINE CALL
        yield return null;
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.COLONISTS, SavePatternsColonists);
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.START_ITEMS, SavePatternsStartItems);
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.COLONIST_SINGLE, SavePatternsColonistSingle);
        STCloudManager.TrySetPatternsClouded(PATTERN_TYPE.ANIMALS_SINGLE, SavePatternsAnimalSingle);
    }
    /// <summary>
    /// Is world name already existing, checks the SAVEDICTIOWHATEVER
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool IsWorldNameExisting(string name) {
        foreach (var info in SaveDictInfos) {
            if (info.WorldName.ToLower() == name.ToLower()) {
                return true;
            }
        }
        return false;
    }



    /// <summary>
    /// Open a saved dictionary from UI.
    /// </summary>
    /// <param name="saveDictInfo"></param>
    /// <param name="isOpen"></param>
    public static void SetSaveFileDictOpenFromUI(SaveDictInfo saveDictInfo, bool isOpen) {
        saveDictInfo.IsDictionaryOpen = isOpen;
        // Opening a group with nothing selected selects its newest save, since groups are sorted
        // newest first. Closing a group that holds the selection deselects it.
        if (isOpen) {
            if (CurrentSaveFileInfo == null) {
                if (saveDictInfo.SaveFileInfos.Count != 0) {
                    SelectSaveFile(saveDictInfo.SaveFileInfos[0]);
                }
            }
        } else {
            if (saveDictInfo.SaveFileInfos.Contains(CurrentSaveFileInfo)) {
                SelectSaveFile(null);
            }
        }
    }

    /// <summary>
    /// Open a saved dictionary from UI (multi).
    /// </summary>
    /// <param name="saveDictInfo"></param>
    /// <param name="isOpen"></param>
    public static void SetSaveFileDictOpenFromUIMulti(SaveDictInfo saveDictInfo, bool isOpen) {
        saveDictInfo.IsDictionaryOpen = isOpen;
        if (isOpen) {
        } else {
            // Closing a group unmarks its saves. The single selection is cleared only if no marked
            // save remains.
            foreach (var info in saveDictInfo.SaveFileInfos) {
                CurrentSaveFileInfosMulti.Remove(info);
            }

            MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SelectMultiSlot(CurrentSaveFileInfosMulti);
            MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SetMultiSavePanel(CurrentSaveFileInfosMulti.Count);

            //Reset SelectSaveFile?
            if (!IsMultiSaveSelected()) {
                SelectSaveFile(null);
            }
        }
    }

    /// <summary>
    /// Open a saved dictionary.
    /// </summary>
    /// <param name="saveDictInfo"></param>
    /// <param name="isOpen"></param>
    public static void SetSaveFileDictOpen(SaveDictInfo saveDictInfo, bool isOpen) {
        saveDictInfo.IsDictionaryOpen = isOpen;
    }


    /// <summary>
    /// Make the corresponding saveDictInfo aware of the new SaveFile
    /// </summary>
    /// <param name="saveFileInfo"></param>
    public static void TryAddSaveDict(SaveFileInfo saveFileInfo) {
        // Grouping matches world names exactly, with case. A save whose world has no group creates
        // a new group holding just that save.
        string l_World = saveFileInfo.SaveHead.WorldName;

        foreach (var info in SaveDictInfos) {
            if (info.WorldName == l_World) {
                info.SaveFileInfos.Add(saveFileInfo);
                return;
            }
        }

        //Otherwise create new
        SaveDictInfo sdi = new SaveDictInfo {
            WorldName = l_World,
        };
        sdi.SaveFileInfos.Add(saveFileInfo);

        SaveDictInfos.Add(sdi);
    }
    /// <summary>
    /// Sort save DictInfos
    /// </summary>
    public static void SortSaveDictList() {
        //First find out realTime of all dictionaries, when not readlTime is added and at Mainmenu
        foreach (var info in SaveDictInfos) {
            // Each group's time is recomputed from its saves before sorting. Both the saves inside
            // a group and the groups themselves end up newest first by RealTime.
            info.ReCaluclateRealTime();
            info.SaveFileInfos.Sort((x, y) => y.SaveHead.RealTime.CompareTo(x.SaveHead.RealTime));
        }
        SaveDictInfos.Sort((x, y) => y.RealTime.CompareTo(x.RealTime));
    }
    /// <summary>
    /// Try to get a SaveDictInfo for the given SaveFileInfo
    /// </summary>
    /// <param name="saveFileInfo"></param>
    public static SaveDictInfo TryGetSaveDictBySaveFileInfo(SaveFileInfo saveFileInfo) {
        foreach (var info in SaveDictInfos) {
            if (info.SaveFileInfos.Contains(saveFileInfo)) {
                return info;
            }
        }

        return null;
    }
    public static SaveDictInfo TryGetSaveDictByWorldName(string name) {
        foreach (var info in SaveDictInfos) {
            if (info.WorldName.ToLower() == name.ToLower()) {
                return info;
            }
        }

        return null;
    }


    public static string CurrentSaveDictRenameOriginal = String.Empty;
    public static string CurrentSaveDictRenameNew = String.Empty;
    public static List<SaveFileInfo> CurrentSaveFileInfosMulti = new List<SaveFileInfo>();

    /// <summary>
    /// Set up the current rename process
    /// </summary>
    /// <param name="saveDictInfo"></param>
    public static void SetUpCurrentSaveDictRename(SaveDictInfo saveDictInfo) {
        CurrentSaveDictRenameOriginal = saveDictInfo.WorldName;
        CurrentSaveDictRenameNew = saveDictInfo.WorldName;
    }

    /// <summary>
    /// Is the current savedictrenewname valid -> valid chars of windows only!
    /// </summary>
    public static bool IsCurrentSaveDictRenameValid() {
        bool valid = (!String.IsNullOrEmpty(CurrentSaveDictRenameNew) && CurrentSaveDictRenameNew.IndexOfAny(Path.GetInvalidFileNameChars()) < 0);
        return valid;
    }
    public static bool TryExecuteRenameWorld() {
        SaveDictInfo oldD = TryGetSaveDictByWorldName(CurrentSaveDictRenameOriginal);
        SaveDictInfo newD = TryGetSaveDictByWorldName(CurrentSaveDictRenameNew);

        // The rename is refused when the old world is unknown or the new name already exists. Both
        // lookups ignore case.
        if (oldD == null)
            return false;
        if (newD != null)
            return false;


        //Easy way maybe, prepare only head first, then recall format methods and delete the duplications from above
        List<SaveFileInfo> copyInfos = new List<SaveFileInfo>(oldD.SaveFileInfos);


        //RENAME ALL HEADS
        foreach (var info in copyInfos) {
            // First pass: every head is rewritten in place under its old file name with the new
            // world name and its SB copy. This ensures the moved files carry the new world when
            // reloaded.
            SaveHead head = info.SaveHead;
            head.WorldName = CurrentSaveDictRenameNew;
            head.SBWorldName = SBString.Save(CurrentSaveDictRenameNew);

            string destinationHead = Application.dataPath + LOC_SAVE_FILES + head.Name + END_SHEAD;
            SaveT<SaveHead>(head, destinationHead);
        }

        //RENAME ALL DATA
        foreach (var info in copyInfos) {
            SaveHead head = info.SaveHead;

            string oldName = head.Name;
            // Second pass: for example, "Vale_Save1" renamed from Vale to Hill becomes
            // "Hill_Save1". Head and data are moved locally, then the cloud copies are moved under
            // the same names.
            string newName = AddWorldPreFix2(RemoveWorldPreFix2(head.Name, CurrentSaveDictRenameOriginal), CurrentSaveDictRenameNew);
            head.Name = newName;

            string pathHBase = Application.dataPath + LOC_SAVE_FILES + oldName + END_SHEAD;
            string pathDBase = Application.dataPath + LOC_SAVE_FILES + oldName + END_SDATA;
            string pathHNew = Application.dataPath + LOC_SAVE_FILES + newName + END_SHEAD;
            string pathDNew = Application.dataPath + LOC_SAVE_FILES + newName + END_SDATA;

            //Only local stuff executed on move
            File.Move(pathHBase, pathHNew);
            File.Move(pathDBase, pathDNew);

            // The head is read back from its new path so the cloud receives the bytes just written
            // by the first pass.
            byte[] headData = File.ReadAllBytes(Application.dataPath + LOC_SAVE_FILES + newName + END_SHEAD);
            STCloudManager.CloudMoveHead(oldName, newName, headData);
            STCloudManager.CloudMoveData(oldName, newName);
            STCloudManager.RemoveSTCloudInfoAfterMove(oldName, newName);


            // The old info is dropped and a new one is built from the updated head, so it lands in
            // the new world's group. The cloud flag is carried over.
            SaveFileInfos.Remove(info);
            TryDeleteSaveDict(info);
            SaveFileInfo fi = AddSaveFileInfo(head);
            TryAddSaveDict(fi);
            fi.IsCloudSync = info.IsCloudSync;

        }

        SortSaveInfoList();
        SortSaveDictList();
        SelectSaveFile(null);

        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();

        return true;
    }

    /// <summary>
    /// Sort save files list by realtime.
    /// </summary>
    public static void SortSaveInfoList() {
        SaveFileInfos.Sort((x, y) => y.SaveHead.RealTime.CompareTo(x.SaveHead.RealTime));
    }

    /// <summary>
    /// Add save file info to the info container.
    /// </summary>
    /// <param name="saveHead">Savehead</param>
    public static SaveFileInfo AddSaveFileInfo(SaveHead saveHead) {
        SaveFileInfo saveFileInfo = new SaveFileInfo();


        saveFileInfo.SaveHead = saveHead;

        //The screenshot
        Texture2D screenShot = new Texture2D(1, 1);
        screenShot.LoadImage(saveHead.ImageSave);

        //Create Sprite (not very pretty to compress two times, but does not care so much -> 1,3 seconds @255x205)
        saveFileInfo.SpriteSave = Sprite.Create(screenShot, new Rect(0f, 0f, screenShot.width, screenShot.height), new Vector2(0.5f, 0.5f), 100.0f);
        SaveFileInfos.Add(saveFileInfo);

        return saveFileInfo;
    }

    public static SaveFileInfo AddSaveFileInfoFromCloud(SaveHead saveHead) {
        for (int i = 0; i < SaveFileInfos.Count; i++) {
            if (SaveFileInfos[i].SaveHead.Name.ToLower() == saveHead.Name.ToLower()) {
                var save = SaveFileInfos[i];
                SaveFileInfos.Remove(save);
                TryDeleteSaveDict(save);
                break;
            }
        }
        SaveFileInfo saveFileInfo = AddSaveFileInfo(saveHead);
        TryAddSaveDict(saveFileInfo);
        return saveFileInfo;
    }

    /////////////////

    /// <summary>
    /// Check ending msg, simple substring method.
    /// </summary>
    /// <param name="msg">String to check</param>
    /// <param name="check">String to check against</param>
    public static bool CheckEnding(string msg, string check) {
        // This throws when check is longer than msg. The folder scans call it inside try blocks,
        // so such files are skipped.
        if (msg.Substring(msg.Length - check.Length, check.Length) != check) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Check starting msg, simple substring method.
    /// </summary>
    /// <param name="msg">String to check</param>
    /// <param name="check">String to check against</param>
    public static bool CheckStart(string msg, string check) {
        // Unlike CheckEnding, this returns false instead of throwing when check is the longer
        // string.
        if (check.Length > msg.Length)
            return false;

        if (msg.Substring(0, check.Length) != check) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Replace Ending
    /// </summary>
    /// <param name="msg">String to change</param>
    /// <param name="check">String to replace with</param>
    /// <returns></returns>
    public static string ReplaceEnding(string msg, string check) {
        // This replaces the last check.Length characters, so it is correct only when the old and
        // new endings have the same length.
        return msg.Substring(0, msg.Length - check.Length) + check;

    }

    /// <summary>
    /// Try to select save file in multi mode.
    /// </summary>
    /// <param name="saveFileInfo">The info to select</param>
    public static void SelectMultiSaveFile(SaveFileInfo saveFileInfo) {
        //Add actual selected one first
        if (CurrentSaveFileInfo == saveFileInfo && !CurrentSaveFileInfosMulti.Contains(CurrentSaveFileInfo)) {
            CurrentSaveFileInfosMulti.Add(CurrentSaveFileInfo);
        }
        // Each call toggles membership of the given save.
        if (CurrentSaveFileInfosMulti.Contains(saveFileInfo)) {
            CurrentSaveFileInfosMulti.Remove(saveFileInfo);
        } else {
            CurrentSaveFileInfosMulti.Add(saveFileInfo);
        }

        // Multi mode clears the single selection and the name field, so a save action cannot
        // target one of the marked files.
        CurrentSaveFileInfo = null;
        TryCreateSaveName(CurrentSaveFileInfo == null ? String.Empty : CurrentSaveFileInfo.SaveHead.Name);
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInit(CurrentSaveFileInfo);


        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SelectMultiSlot(CurrentSaveFileInfosMulti);

        TrySelectDict(CurrentSaveFileInfo);
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SetMultiSavePanel(CurrentSaveFileInfosMulti.Count);
    }

    /// <summary>
    /// Disable multi select.
    /// </summary>
    public static void DisableSelectMultiSave() {
        CurrentSaveFileInfosMulti.Clear();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SetMultiSavePanel(CurrentSaveFileInfosMulti.Count);
    }

    /// <summary>
    /// Is anything selected in multi mode.
    /// </summary>
    /// <returns></returns>
    public static bool IsMultiSaveSelected() {
        return CurrentSaveFileInfosMulti.Count != 0;
    }

    /// <summary>
    /// Try to select save file, input needs to be a SaveFileInfo, use null if you want to unselect the save.
    /// </summary>
    /// <param name="saveFileInfo">The save file info</param>
    public static void SelectSaveFile(SaveFileInfo saveFileInfo) {
        // Selecting a single save, or null, always ends multi-selection.
        DisableSelectMultiSave(); //Allways disable if minimum one is selected

        CurrentSaveFileInfo = saveFileInfo;
        TryCreateSaveName(CurrentSaveFileInfo == null ? String.Empty : CurrentSaveFileInfo.SaveHead.Name);
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInit(CurrentSaveFileInfo);


        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SelectSlot(CurrentSaveFileInfo);
        TrySelectDict(CurrentSaveFileInfo);
    }

    /// <summary>
    /// Close all SaveFileDictionaries and reload save.
    /// </summary>
    /// <param name="isWithReload"></param>
    public static void CloseAllSaveDictInfos(bool isWithReload) {
        //Close selections
        foreach (var info in SaveDictInfos) {
            info.IsDictionaryOpen = false;
        }

        //UI
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();
    }


    /// <summary>
    /// Select save dictionary for given info, auto reload
    /// </summary>
    /// <param name="saveFileInfo">SaveFileInfo</param>
    public static void TrySelectDict(SaveFileInfo saveFileInfo) {
        // Selecting a save inside a closed group opens that group and rebuilds the slot list, so
        // the selection is visible.
        SaveDictInfo saveDictInfo = TryGetSaveDictBySaveFileInfo(saveFileInfo);
        if (saveDictInfo == null)
            return;


        //Open? If not open and reload
        if (!saveDictInfo.IsDictionaryOpen) {
            saveDictInfo.IsDictionaryOpen = true;
            MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();
        }
    }

    /// <summary>
    /// Try to load the Savefile and set as CurrenSaveData, input needs to be a SaveFileInfo at CurrentSaveFileInfo.
    /// </summary>
    /// <returns>True if Loaded correctly</returns>
    public static bool LoadSaveFile() {
        if (CurrentSaveFileInfo == null)
            return false;

        // The data path comes from the head's Name, which ReloadSaveInfosMain set from the file
        // name.
        string destination = Application.dataPath + LOC_SAVE_FILES + CurrentSaveFileInfo.SaveHead.Name + END_SDATA;
        CurrentSaveData = LoadT<SaveData>(destination);

        return (CurrentSaveData != null);
    }

    /// <summary>
    /// Load save file by binary as gzip (destination variable will be the current selected file).
    /// </summary>
    /// <returns></returns>
    public static byte[] LoadSaveFileAsData() {
        if (CurrentSaveFileInfo == null)
            return null;

        string destination = Application.dataPath + LOC_SAVE_FILES + CurrentSaveFileInfo.SaveHead.Name + END_SDATA;
        if (File.Exists(destination)) {
            byte[] gzip_Data = File.ReadAllBytes(destination);
            return gzip_Data;
        } else {
            return null;
        }
    }

    /// <summary>
    /// Load save file from data (gzip)
    /// </summary>
    /// <returns></returns>
    public static void LoadFromData(byte[] data) {
        // This expects the same gzip of ASCII JSON that SaveThread writes. It replaces
        // CurrentSaveData without checking for null.
        string d_Data = Decompress(data);
        CurrentSaveData = JsonUtility.FromJson<SaveData>(d_Data);
    }

    #region BASE
    /// <summary>
    /// Save Generic Method (Unity JSON)
    /// </summary>
    /// <param name="t">Generic type T</param>
    /// <param name="destination">Save path as string</param>
    public static void SaveT<T>(T t, string destination) {
        string json = JsonUtility.ToJson(t);
        byte[] gzip = Compress(json);

        using (FileStream s = new FileStream(destination, FileMode.Create)) {
            s.Write(gzip, 0, gzip.Length);
        }
    }

    /// <summary>
    /// Save Generic Method (Unity JSON)
    /// </summary>
    /// <param name="t">Generic type T</param>
    /// <param name="destination">Save path as string</param>
    public static void SaveT<T>(T t, string destination, ref byte[] data) {
        // The compressed bytes are handed back through data so the pattern savers can send the
        // same bytes to the cloud without compressing again.
        string json = JsonUtility.ToJson(t);
        data = Compress(json);

        using (FileStream s = new FileStream(destination, FileMode.Create)) {
            s.Write(data, 0, data.Length);
        }
    }

    /// <summary>
    /// Load json file, Generic Method (Unity JSON)
    /// </summary>
    /// <param name="destination">Load file path as string</param>
    /// <returns>T type data</returns>
    public static T LoadT<T>(string destination) {
        // This returns default(T), which is null for the save classes, when the file is missing.
        // Corrupt data throws instead.
        T d = default(T);
        if (File.Exists(destination)) {
            byte[] gzip = File.ReadAllBytes(destination);
            string json = Decompress(gzip);
            d = JsonUtility.FromJson<T>(json);
        }
        return d;
    }

    /// <summary>
    /// Load json file, Generic Method (Unity JSON)
    /// </summary>
    /// <param name="data">Compressed data</param>
    /// <returns>T type data</returns>
    public static T LoadTData<T>(byte[] data) {
        T d = default(T);

        string json = Decompress(data);
        d = JsonUtility.FromJson<T>(json);

        return d;
    }
    #endregion
    #region OTHER METHODS

    /// <summary>
    /// Delete file is existing
    /// </summary>
    private static void DeleteT(string destination) {
        if (File.Exists(destination)) {
            File.Delete(destination);
            Log.Writeln(Log.LOAD, "File deleted: " + destination);
        }
    }

    /// <summary>
    /// Copy stream
    /// </summary>
    public static void CopyTo(Stream src, Stream dest) {
        // This copies in 4096-byte chunks until Read returns 0.
        byte[] bytes = new byte[4096];

        int cnt;

        while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0) {
            dest.Write(bytes, 0, cnt);
        }
    }

    /// <summary>
    /// Compress string to binary data (gzip)
    /// </summary>
    /// <param name="str">String to compress</param>
    /// <returns>Binary Data</returns>
    public static byte[] Compress(string str) {
        // Text is encoded as ASCII and Decompress decodes it the same way. Both sides must keep
        // the same encoding for existing files to load.
        var bytes = Encoding.ASCII.GetBytes(str);
        using (var msi = new MemoryStream(bytes))
        using (var mso = new MemoryStream()) {
            // The gzip stream is disposed before ToArray so its final block and trailer are
            // flushed into mso.
            using (var gs = new GZipStream(mso, CompressionMode.Compress)) {
                CopyTo(msi, gs);
            }

            return mso.ToArray();
        }
    }


    /// <summary>
    /// Decompress binary data to string (gzip)
    /// </summary>
    /// <param name="bytes">Data to decompress</param>
    /// <returns>Unzipped string</returns>
    public static string Decompress(byte[] bytes) {
        using (var msi = new MemoryStream(bytes))
        using (var mso = new MemoryStream()) {
            using (var gs = new GZipStream(msi, CompressionMode.Decompress)) {
                CopyTo(gs, mso);
            }

            return Encoding.ASCII.GetString(mso.ToArray());
        }
    }
    #endregion




    /// <summary>
    /// Delete selected file from multilist.
    /// </summary>
    public static void DeleteMultiSaveFiles() {
        //Safety check
        if (!IsMultiSaveSelected())
            return;

        // The UI is reset only once, after all marked saves are deleted.
        foreach (SaveFileInfo sCurrent in CurrentSaveFileInfosMulti) {
            DeleteSaveFileHere(sCurrent);
        }

        CurrentSaveFileInfosMulti.Clear();

        //Reselect save and update save UI
        SelectSaveFile(null); //Implies SaveFileDictionaryReload
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();
    }

    /// <summary>
    /// Delete selected file (selection is in CurrentSaveFileInfo var)
    /// </summary>
    public static void DeleteSaveFile() {
        //Safety check
        if (CurrentSaveFileInfo == null)
            return;


        DeleteSaveFileHere(CurrentSaveFileInfo);


        //Reselect save and update save UI
        SelectSaveFile(null); //Implies SaveFileDictionaryReload
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();
    }

    private static void DeleteSaveFileHere(SaveFileInfo sCurrent) {
        if (sCurrent == null)
            return;

        // The info list is looked up by name, so a stale info object still removes the current
        // entry with that name.
        SaveFileInfo check = CheckIfSaveInfoExists(sCurrent.SaveHead.Name);
        if (check != null) {
            SaveFileInfos.Remove(check);
            TryDeleteSaveDict(check);
        }

        //Delete current save
        string destination = Application.dataPath + LOC_SAVE_FILES + sCurrent.SaveHead.Name + END_SHEAD;
        DeleteT(destination);

        destination = Application.dataPath + LOC_SAVE_FILES + sCurrent.SaveHead.Name + END_SDATA;
        DeleteT(destination);

        STCloudManager.TryDeleteSaveFileDirect(check.SaveHead.Name);
    }

    /// <summary>
    /// MAY BE DANGEROUS/ERROR BORN! Delete a saveinfo, cleanup from dictionary.
    /// </summary>
    /// <param name="saveFileInfo">Save to delete</param>
    private static void TryDeleteSaveDict(SaveFileInfo saveFileInfo) {
        // When its last save is removed, the group is removed as well. The method returns right
        // after that removal, so no index is skipped.
        for (int i = 0; i < SaveDictInfos.Count; i++) {
            if (SaveDictInfos[i].SaveFileInfos.Contains(saveFileInfo)) {
                SaveDictInfos[i].SaveFileInfos.Remove(saveFileInfo);
                if (SaveDictInfos[i].SaveFileInfos.Count == 0) {
                    SaveDictInfos.RemoveAt(i);
                    return;
                }
            }
        }
    }
    #endregion
}
