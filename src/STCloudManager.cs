/*
 * Keeps the game's save files and four kinds of saved patterns in step with Steam Remote Storage,
 * using static lists of STCloudFileInfo as a local index of what the cloud holds. At start, Init
 * reads the Steam cloud flags and sets up the UI. InitSTCloudManagerOnStart then rebuilds the
 * index from the cloud's file list and copies any cloud entry that is missing or newer onto disk
 * through SaveAndLoadManager. Later saves go through PrepareCloudWrite and WriteToCloudAsync, or
 * through TryWriteSavePattern for patterns, and each write trims old entries down to the MAX
 * counts. Every cloud operation first checks IsCloudEnabled, so all five flags below have to be
 * true.
 */
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static state shared by every caller; nothing is thread-guarded, so calls are expected from
/// Unity's main thread and coroutines.
/// </summary>
public static class STCloudManager
{

	// Cloud
	//~MAKE TO FALSE TO DISABLE CLOUD SAVE/LOAD COMPLETELY~//
	public static bool IS_CLOUD_IMPLEMENTED = true;

	/// <summary>
	/// Copies of Steam's account and app cloud settings, filled by Init and updated by
	/// EnabledCloudForApp and DisableCloudForApp.
	/// </summary>
	public static bool IS_CLOUD_ENABLED_FOR_ACCOUNT = false;
	public static bool IS_CLOUD_ENABLED_FOR_APP = false;

	//~File Infos in cloud~//
	//Synchronized
	public static bool IS_CLOUD_SYNCED = false;

	/// <summary>
	/// Upper bounds for cloud entries. When a list is longer than this after sorting newest first,
	/// the entries at the list's end are forgotten, so the oldest go first.
	/// </summary>
	public static int MAX_CLOUD_SAVEFILES = 25;
	public static int MAX_CLOUD_PATTERNS = 25;

	/// <summary>
	/// Index of cloud save games, keyed by base name with no extension. An entry here has both its
	/// head and data files found in the cloud, with SizeHead and SizeData set to their byte
	/// lengths.
	/// </summary>
	public static List<STCloudFileInfo> STCloudFileInfosSave = new List<STCloudFileInfo>();

	/// <summary>
	/// One index per pattern kind, each holding a single file per name; GetEndByPatternType maps
	/// each kind to its extension.
	/// </summary>
	public static List<STCloudFileInfo> STCloudFileInfosPatternsColonists = new List<STCloudFileInfo>();
	public static List<STCloudFileInfo> STCloudFileInfosPatternsStartItems = new List<STCloudFileInfo>();
	public static List<STCloudFileInfo> STCloudFileInfosPatternsColonistSingle = new List<STCloudFileInfo>();
	public static List<STCloudFileInfo> STCloudFileInfosPatternsAnimalSingle = new List<STCloudFileInfo>();

	//Read helper
	private static byte[] cloudReadData = new byte[0];
	/// <summary>
	/// Holds data-file entries during CreateCloudFileInfos, so they can be paired with head entries
	/// by name; unpaired ones are dropped.
	/// </summary>
	private static List<STCloudFileInfo> stCloudFileDataCheck = new List<STCloudFileInfo>();

	//Store finished CloudWrite functions
	public static bool IsCloudWriteFinished = false;
	/// <summary>
	/// Set by PrepareCloudWrite and by the async write callback. Valid starts true so a caller can
	/// treat a write that never ran as not failed.
	/// </summary>
	public static bool IsCloudWriteValid = false;
	public static EResult ResultCloudWrite = EResult.k_EResultNone;

	//Public, gets set in UI when cloudsave/load is dis\enabled
	public static bool IsCloudEnabled()
	{
		// Needs all five flags. IS_CLOUD_SYNCED is only set true in Init, so once
		// DisableCloudForApp clears it, this stays false until Init runs again.
		return IS_CLOUD_IMPLEMENTED && SteamManager.Initialized && IS_CLOUD_ENABLED_FOR_ACCOUNT && IS_CLOUD_ENABLED_FOR_APP && IS_CLOUD_SYNCED;
	}

	/// <summary>
	/// Coroutine that never actually waits. It reads both Steam flags, sets the save/load panel's
	/// cloud controls, and creates the async write call result only when the account has cloud
	/// turned on.
	/// </summary>
	public static IEnumerator Init()
	{
		// Without Steam the cloud toggle is greyed out and none of the flags change, so
		// IsCloudEnabled stays false.
		if (!SteamManager.Initialized)
		{
			MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SetSteamCloudEnabled(false);
			yield break;
		}

		IS_CLOUD_ENABLED_FOR_APP = SteamRemoteStorage.IsCloudEnabledForApp();
		IS_CLOUD_ENABLED_FOR_ACCOUNT = SteamRemoteStorage.IsCloudEnabledForAccount();
		// Synced is simply app plus account here; the file index itself is built later by
		// CreateCloudFileInfos.
		IS_CLOUD_SYNCED = IS_CLOUD_ENABLED_FOR_APP && IS_CLOUD_ENABLED_FOR_ACCOUNT;

		// Account-level cloud can only be changed in the Steam client, so the panel toggle is
		// disabled and the call result is left uncreated. WriteToCloudAsync still cannot reach it,
		// because IsCloudEnabled fails.
		if(!IS_CLOUD_ENABLED_FOR_ACCOUNT)
        {
			MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SetSteamCloudEnabled(false);
			Log.Writeln(Log.CLOUD, "IsCloudEnabledForAccount: " + IS_CLOUD_ENABLED_FOR_ACCOUNT);
			yield break;
		}

		Log.Writeln(Log.CLOUD, "IsCloudEnabledForApp: " + IS_CLOUD_ENABLED_FOR_APP);
		Log.Writeln(Log.CLOUD, "IsCloudEnabledForAccount: " + IS_CLOUD_ENABLED_FOR_ACCOUNT);
		Log.Writeln(Log.CLOUD, "SavePath: " + SaveAndLoadManager.LOC_SAVE_FILES);

		//Can always be enabled
		MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SetSteamCloudEnabled(true);
		//Steam settings
		MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SetSteamCloudEnabledForApp(IS_CLOUD_ENABLED_FOR_APP);
		// Clearing the cloud only makes sense when app cloud is on, so that button follows the app
		// flag.
		MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.SetButtonClearCloudEnabled(IS_CLOUD_ENABLED_FOR_APP);

		// Binds CallResultAsyncFileWrite as the handler for every FileWriteAsync call that
		// WriteToCloudAsync starts later.
		m_RemoteStorageFileWriteAsyncComplete = CallResult<RemoteStorageFileWriteAsyncComplete_t>.Create(CallResultAsyncFileWrite);

		if (!IsCloudEnabled())
			yield break;

	}

	/// <summary>
	/// Sets per-account local folders, appended later to Application.dataPath. For Steam ID 123 the
	/// save path becomes "/../saves/savefiles123/", a saves folder next to the data folder; without
	/// Steam, a shared "undefined" folder is used instead.
	/// </summary>
	public static void TryCreateAccountPaths()
	{
		if (!SteamManager.Initialized)
		{
			SaveAndLoadManager.LOC_SAVE_FILES = "/../saves/savefilesundefined/";
			SaveAndLoadManager.LOC_SAVE_PATTERNS = "/../saves/savepatternsundefined/";
			return;
		}

		SaveAndLoadManager.LOC_SAVE_FILES = "/../saves/savefiles" + SteamUser.GetSteamID().m_SteamID + "/";
		SaveAndLoadManager.LOC_SAVE_PATTERNS = "/../saves/savepatterns" + SteamUser.GetSteamID().m_SteamID + "/";
	}

	//Called in SaveAndLoadManager Start
	public static IEnumerator InitSTCloudManagerOnStart()
	{
		//Cloud enabled?
		yield return CreateCloudFileInfos();

		//Sync
		yield return TrySyncAllCloudSavedOnStart();
	}

	/// <summary>
	/// Copies cloud entries onto disk when a local copy is missing or older, for saves and then for
	/// each pattern kind, and re-sorts the local lists afterwards. Nothing is uploaded here. The
	/// index must already be built by CreateCloudFileInfos.
	/// </summary>
	public static IEnumerator TrySyncAllCloudSavedOnStart()
	{
		if (!IsCloudEnabled())
			yield break;

		//~Save Files update~//
		int saveFileCount = 0;

		// A progress message is yielded once per save entry, so the UI updates during long syncs.
		// Entries that hit continue skip that message.
		for (int i = 0; i < STCloudFileInfosSave.Count; i++)
		{
			saveFileCount++;
			Log.Writeln(Log.CLOUD, "Update cloud save files [" + saveFileCount + "]...");

			bool isConvertError = false;
			string fileNameHead = null;
			string fileNameData = null;

			try
			{
				STCloudFileInfo sTCloudFileInfo = STCloudFileInfosSave[i];

				bool isFound = false;
				bool isUpdateValid = false;

				// Matching is case-insensitive on names. isFound is reassigned on each pass, so it
				// ends true only when break runs after a match; an empty local list leaves it
				// false.
				for (int j = 0; j < SaveAndLoadManager.SaveFileInfos.Count; j++)
				{
					SaveFileInfo saveFileInfo = SaveAndLoadManager.SaveFileInfos[j];

					isFound = sTCloudFileInfo.FileName.ToLower() == saveFileInfo.SaveHead.Name.ToLower();

					if (!isFound)
						continue;

					// Example: cloud SaveTime 500 against local RealTime 400 means the local copy
					// is overwritten. Equal times leave the local files alone, but the save is
					// still marked synced.
					if (sTCloudFileInfo.SaveTime > saveFileInfo.SaveHead.RealTime)
						isUpdateValid = true;

					//Existing is synced
					saveFileInfo.IsCloudSync = true;

					break;
				}

				//Add - Update cloud saves to local
				if (!isFound || isUpdateValid)
				{
					// Set just before the read and convert step, so the catch below logs only
					// failures from here on, not from the lookup.
					isConvertError = true;
					fileNameHead = sTCloudFileInfo.FileName + ".achead";
					fileNameData = sTCloudFileInfo.FileName + ".acdata";

					//Read head form cloud
					cloudReadData = new byte[sTCloudFileInfo.SizeHead];
					// The buffer is sized from SizeHead, recorded in CreateCloudFileInfos. A read
					// of zero bytes skips this entry without writing anything.
					int readSizeHead = SteamRemoteStorage.FileRead(fileNameHead, cloudReadData, sTCloudFileInfo.SizeHead);
					if (readSizeHead == 0)
						continue;

					//Convert cloud save head to save head
					SaveHead newSaveHead = SaveAndLoadManager.LoadTData<SaveHead>(cloudReadData);
					// The head's Name is replaced with the cloud file name, so the local files and
					// the list entry match the cloud name even if the stored head says something
					// else.
					SaveAndLoadManager.CheckSaveHead(newSaveHead);
					//Set head path
					string pathHead = Application.dataPath + SaveAndLoadManager.LOC_SAVE_FILES + fileNameHead;

					//Set head and date name to filename
					newSaveHead.Name = sTCloudFileInfo.FileName;

					//Read data from cloud
					cloudReadData = new byte[sTCloudFileInfo.SizeData];
					int readSizeData = SteamRemoteStorage.FileRead(fileNameData, cloudReadData, sTCloudFileInfo.SizeData);
					if (readSizeData == 0)
						continue;

					//Convert cloud save data to save data
					SaveData newSaveData = SaveAndLoadManager.LoadTData<SaveData>(cloudReadData);
					//Set data path
					string pathData = Application.dataPath + SaveAndLoadManager.LOC_SAVE_FILES + fileNameData;

					//Save head and data as local files
					SaveAndLoadManager.SaveT<SaveHead>(newSaveHead, pathHead);
					// Head and data are written to disk before the entry is added to
					// SaveFileInfos, so the new list entry points at files that exist.
					SaveAndLoadManager.SaveT<SaveData>(newSaveData, pathData);

					// Only new or newer cloud saves get here, and the returned info is flagged as
					// synced the same way as matched saves above.
					SaveFileInfo newSaveFileInfo = SaveAndLoadManager.AddSaveFileInfoFromCloud(newSaveHead);
					//New is synced
					newSaveFileInfo.IsCloudSync = true;


					Log.Writeln(Log.CLOUD, "Save file added from cloud: " + fileNameHead);
				}


			}
			catch
			{
				// Any exception skips the entry and the loop goes on to the next one; only
				// failures after the read has started are logged.
				if (isConvertError)
					Log.Writeln(Log.ERROR, "Cannot convert cloud save file: " + fileNameHead);
			}
			
			yield return MainManager.CreateMsg("Update cloud save files [" + saveFileCount + "]...", 0.9f);
		}

		// New entries were added unsorted, so both save collections are re-sorted once all saves
		// are handled.
		SaveAndLoadManager.SortSaveInfoList();
		SaveAndLoadManager.SortSaveDictList();


		//~Save Patterns Colonists update~//
		for (int i = 0; i < STCloudFileInfosPatternsColonists.Count; i++)
		{
			// Pattern loops follow the save logic with a single file per pattern: the buffer is
			// sized from SizeData, the SaveTime of local and cloud copies is compared, and errors
			// are swallowed without logging.
			string fileName = null;

			try
			{
				STCloudFileInfo sTCloudFileInfo = STCloudFileInfosPatternsColonists[i];

				bool isFound = false;
				bool isUpdateValid = false;

				for (int j = 0; j < SaveAndLoadManager.SavePatternsColonists.Count; j++)
				{
					SavePattern saveFileInfo = SaveAndLoadManager.SavePatternsColonists[j];

					isFound = sTCloudFileInfo.FileName.ToLower() == saveFileInfo.Name.ToLower();

					if (!isFound)
						continue;

					// Example: a cloud pattern with SaveTime 20 replaces a local one with 10; a
					// local pattern that is newer or equal is kept.
					if (sTCloudFileInfo.SaveTime > saveFileInfo.SaveTime)
						isUpdateValid = true;

					break;
				}

				//Add - Update cloud saves to local
				if (!isFound || isUpdateValid)
				{
					// The file name is the base name plus the colonists-pattern extension, the
					// same one GetEndByPatternType returns for COLONISTS.
					fileName = sTCloudFileInfo.FileName + ".acpcol";

					//Read head form cloud
					cloudReadData = new byte[sTCloudFileInfo.SizeData];
					int readSizeHead = SteamRemoteStorage.FileRead(fileName, cloudReadData, sTCloudFileInfo.SizeData);
					if (readSizeHead == 0)
						continue;

					//Convert cloud save head to save head
					SavePattern newSaveFile = SaveAndLoadManager.LoadTData<SavePattern>(cloudReadData);

					//Set head and date name to filename
					newSaveFile.Name = sTCloudFileInfo.FileName;

					//Set head path
					string pathHead = Application.dataPath + SaveAndLoadManager.LOC_SAVE_PATTERNS + fileName;

					//Save head and data as local files
					SaveAndLoadManager.SaveT<SavePattern>(newSaveFile, pathHead);

					// The pattern is stored on disk under LOC_SAVE_PATTERNS first, then passed to
					// SaveAndLoadManager to add to its in-memory list.
					SaveAndLoadManager.AddPatternColonistsFromCloud(newSaveFile);

					Log.Writeln(Log.CLOUD, "Pattern colonists file updated from cloud: " + fileName);
				}
			}
			catch
			{
			}
		}

		//~Save Patterns Items update~//
		for (int i = 0; i < STCloudFileInfosPatternsStartItems.Count; i++)
		{
			string fileName = null;

			try
			{
				STCloudFileInfo sTCloudFileInfo = STCloudFileInfosPatternsStartItems[i];

				bool isFound = false;
				bool isUpdateValid = false;

				for (int j = 0; j < SaveAndLoadManager.SavePatternsStartItems.Count; j++)
				{
					SavePattern saveFileInfo = SaveAndLoadManager.SavePatternsStartItems[j];

					isFound = sTCloudFileInfo.FileName.ToLower() == saveFileInfo.Name.ToLower();

					if (!isFound)
						continue;

					if (sTCloudFileInfo.SaveTime > saveFileInfo.SaveTime)
						isUpdateValid = true;

					break;
				}

				//Add - Update cloud saves to local
				if (!isFound || isUpdateValid)
				{
					// Same flow with the start-items extension; the file goes to the shared
					// patterns folder.
					fileName = sTCloudFileInfo.FileName + ".acpite";

					//Read head form cloud
					cloudReadData = new byte[sTCloudFileInfo.SizeData];
					int readSizeHead = SteamRemoteStorage.FileRead(fileName, cloudReadData, sTCloudFileInfo.SizeData);
					if (readSizeHead == 0)
						continue;

					//Convert cloud save head to save head
					SavePattern newSaveFile = SaveAndLoadManager.LoadTData<SavePattern>(cloudReadData);

					//Set head and date name to filename
					newSaveFile.Name = sTCloudFileInfo.FileName;

					//Set head path
					string pathHead = Application.dataPath + SaveAndLoadManager.LOC_SAVE_PATTERNS + fileName;

					//Save head and data as local files
					SaveAndLoadManager.SaveT<SavePattern>(newSaveFile, pathHead);

					SaveAndLoadManager.AddPatternStartItemsFromCloud(newSaveFile);

					Log.Writeln(Log.CLOUD, "Pattern start colonists file updated from cloud: " + fileName);
				}
			}
			catch
			{
			}
		}

		//~Save Patterns Colonist Single update~//
		for (int i = 0; i < STCloudFileInfosPatternsColonistSingle.Count; i++)
		{
			string fileName = null;

			try
			{
				STCloudFileInfo sTCloudFileInfo = STCloudFileInfosPatternsColonistSingle[i];

				bool isFound = false;
				bool isUpdateValid = false;

				for (int j = 0; j < SaveAndLoadManager.SavePatternsColonistSingle.Count; j++)
				{
					SavePattern saveFileInfo = SaveAndLoadManager.SavePatternsColonistSingle[j];

					isFound = sTCloudFileInfo.FileName.ToLower() == saveFileInfo.Name.ToLower();

					if (!isFound)
						continue;

					if (sTCloudFileInfo.SaveTime > saveFileInfo.SaveTime)
						isUpdateValid = true;

					break;
				}

				//Add - Update cloud saves to local
				if (!isFound || isUpdateValid)
				{
					// Same flow with the single-colonist extension.
					fileName = sTCloudFileInfo.FileName + ".acpcos";

					//Read head form cloud
					cloudReadData = new byte[sTCloudFileInfo.SizeData];
					int readSizeHead = SteamRemoteStorage.FileRead(fileName, cloudReadData, sTCloudFileInfo.SizeData);
					if (readSizeHead == 0)
						continue;

					//Convert cloud save head to save head
					SavePattern newSaveFile = SaveAndLoadManager.LoadTData<SavePattern>(cloudReadData);

					//Set head and date name to filename
					newSaveFile.Name = sTCloudFileInfo.FileName;

					//Set head path
					string pathHead = Application.dataPath + SaveAndLoadManager.LOC_SAVE_PATTERNS + fileName;

					//Save head and data as local files
					SaveAndLoadManager.SaveT<SavePattern>(newSaveFile, pathHead);

					SaveAndLoadManager.AddPatternColonistSingleFromCloud(newSaveFile);

					Log.Writeln(Log.CLOUD, "Pattern start colonists file updated from cloud: " + fileName);
				}
			}
			catch
			{
			}
		}

		//~Save Patterns Animal Single update~//
		for (int i = 0; i < STCloudFileInfosPatternsAnimalSingle.Count; i++)
		{
			string fileName = null;

			try
			{
				STCloudFileInfo sTCloudFileInfo = STCloudFileInfosPatternsAnimalSingle[i];

				bool isFound = false;
				bool isUpdateValid = false;

				for (int j = 0; j < SaveAndLoadManager.SavePatternsAnimalSingle.Count; j++)
				{
					SavePattern saveFileInfo = SaveAndLoadManager.SavePatternsAnimalSingle[j];

					isFound = sTCloudFileInfo.FileName.ToLower() == saveFileInfo.Name.ToLower();

					if (!isFound)
						continue;

					if (sTCloudFileInfo.SaveTime > saveFileInfo.SaveTime)
						isUpdateValid = true;

					break;
				}

				//Add - Update cloud saves to local
				if (!isFound || isUpdateValid)
				{
					// Same flow with the single-animal extension.
					fileName = sTCloudFileInfo.FileName + ".acpans";

					//Read head form cloud
					cloudReadData = new byte[sTCloudFileInfo.SizeData];
					int readSizeHead = SteamRemoteStorage.FileRead(fileName, cloudReadData, sTCloudFileInfo.SizeData);
					if (readSizeHead == 0)
						continue;

					//Convert cloud save head to save head
					SavePattern newSaveFile = SaveAndLoadManager.LoadTData<SavePattern>(cloudReadData);

					//Set head and date name to filename
					newSaveFile.Name = sTCloudFileInfo.FileName;

					//Set head path
					string pathHead = Application.dataPath + SaveAndLoadManager.LOC_SAVE_PATTERNS + fileName;

					//Save head and data as local files
					SaveAndLoadManager.SaveT<SavePattern>(newSaveFile, pathHead);

					SaveAndLoadManager.AddPatternAnimalSingleFromCloud(newSaveFile);

					Log.Writeln(Log.CLOUD, "Pattern start colonists file updated from cloud: " + fileName);
				}
			}
			catch
			{
			}
		}

		// Each pattern list is sorted once, after all four kinds have been processed.
		SaveAndLoadManager.SortSavePattersColonists();
		SaveAndLoadManager.SortSavePattersStartItems();
		SaveAndLoadManager.SortSavePattersColonistSingle();
		SaveAndLoadManager.SortSavePattersAnimalSingle();
	}

	//IEnumerator
	public static IEnumerator CreateCloudFileInfos()
	{
		// Every list is cleared before the enabled check, so a disabled cloud leaves an empty
		// index instead of stale entries.
		STCloudFileInfosSave.Clear();
		stCloudFileDataCheck.Clear();
		STCloudFileInfosPatternsColonists.Clear();
		STCloudFileInfosPatternsStartItems.Clear();
		STCloudFileInfosPatternsColonistSingle.Clear();
		STCloudFileInfosPatternsAnimalSingle.Clear();

		//Only if cloud is enabled
		if (!IsCloudEnabled())
			yield break;

		// Walks Steam's file table by index. Files that are not persisted, or whose names have
		// none of the known extensions, add nothing to the lists.
		int count = SteamRemoteStorage.GetFileCount();
		Log.Writeln(Log.CLOUD, "Cloud files found: " + count);

		int validFiles = 0;

		//Gets All Files
		for (int i = 0; i < count; i++)
		{
			bool isValidFile = false;

			try
			{
				int fileSize = 0;
				// fileSize is the stored byte length; it sizes each read buffer and is saved as
				// SizeHead or SizeData.
				string fileName = SteamRemoteStorage.GetFileNameAndSize(i, out fileSize);

				if (string.IsNullOrEmpty(fileName))
					continue;
				if (!SteamRemoteStorage.FilePersisted(fileName))
					continue;

				//Save Files only!
				if (SaveAndLoadManager.CheckEnding(fileName, ".achead"))
				{
					cloudReadData = new byte[fileSize];
					int readSize = SteamRemoteStorage.FileRead(fileName, cloudReadData, fileSize);
					if (readSize == 0)
						continue;

					SaveHead newSaveHead = SaveAndLoadManager.LoadTData<SaveHead>(cloudReadData);
					SaveAndLoadManager.CheckSaveHead(newSaveHead);

					STCloudFileInfo cloudFileInfo = new STCloudFileInfo() {
						FileName = fileName.Substring(0, fileName.Length - ".achead".Length),
						SaveTime = newSaveHead.RealTime,
						SizeHead = fileSize
					};

					STCloudFileInfosSave.Add(cloudFileInfo);
					isValidFile = true;
				}
				// Data files are not read here; only their size is kept, for pairing with a head
				// below.
				if (SaveAndLoadManager.CheckEnding(fileName, ".acdata"))
				{
					STCloudFileInfo cloudFileInfo = new STCloudFileInfo() {
						FileName = fileName.Substring(0, fileName.Length - ".acdata".Length),
						SizeData = fileSize
					};

					stCloudFileDataCheck.Add(cloudFileInfo);
					isValidFile = true;
				}

				//~Only Header/Ends with Check~//
				//Save Pattern Colonists Files!
				if (SaveAndLoadManager.CheckEnding(fileName, ".acpcol"))
				{
					cloudReadData = new byte[fileSize];
					int readSize = SteamRemoteStorage.FileRead(fileName, cloudReadData, fileSize);
					if (readSize == 0)
						continue;

					SavePattern newSaveFile = SaveAndLoadManager.LoadTData<SavePattern>(cloudReadData);

					STCloudFileInfo cloudFileInfo = new STCloudFileInfo() {
						FileName = fileName.Substring(0, fileName.Length - ".acpcol".Length),
						SizeData = fileSize,
						SaveTime = newSaveFile.SaveTime
					};

					STCloudFileInfosPatternsColonists.Add(cloudFileInfo);
					isValidFile = true;
				}
				//Save Pattern Start Items Files!
				if (SaveAndLoadManager.CheckEnding(fileName, ".acpite"))
				{
					cloudReadData = new byte[fileSize];
					int readSize = SteamRemoteStorage.FileRead(fileName, cloudReadData, fileSize);
					if (readSize == 0)
						continue;

					SavePattern newSaveFile = SaveAndLoadManager.LoadTData<SavePattern>(cloudReadData);

					STCloudFileInfo cloudFileInfo = new STCloudFileInfo() {
						FileName = fileName.Substring(0, fileName.Length - ".acpite".Length),
						SizeData = fileSize,
						SaveTime = newSaveFile.SaveTime
					};

					STCloudFileInfosPatternsStartItems.Add(cloudFileInfo);
					isValidFile = true;
				}
				//Save Pattern Colonist Single Files!
				if (SaveAndLoadManager.CheckEnding(fileName, ".acpcos"))
				{
					cloudReadData = new byte[fileSize];
					int readSize = SteamRemoteStorage.FileRead(fileName, cloudReadData, fileSize);
					if (readSize == 0)
						continue;

					SavePattern newSaveFile = SaveAndLoadManager.LoadTData<SavePattern>(cloudReadData);

					STCloudFileInfo cloudFileInfo = new STCloudFileInfo() {
						FileName = fileName.Substring(0, fileName.Length - ".acpcos".Length),
						SizeData = fileSize,
						SaveTime = newSaveFile.SaveTime
					};

					STCloudFileInfosPatternsColonistSingle.Add(cloudFileInfo);
					isValidFile = true;
				}
				//Save Pattern Animal Single Files!
				if (SaveAndLoadManager.CheckEnding(fileName, ".acpans"))
				{
					cloudReadData = new byte[fileSize];
					int readSize = SteamRemoteStorage.FileRead(fileName, cloudReadData, fileSize);
					if (readSize == 0)
						continue;

					SavePattern newSaveFile = SaveAndLoadManager.LoadTData<SavePattern>(cloudReadData);

					STCloudFileInfo cloudFileInfo = new STCloudFileInfo() {
						FileName = fileName.Substring(0, fileName.Length - ".acpans".Length),
						SizeData = fileSize,
						SaveTime = newSaveFile.SaveTime
					};

					STCloudFileInfosPatternsAnimalSingle.Add(cloudFileInfo);
					isValidFile = true;
				}

				// Counts every entry that got this far without error, even one that matched no
				// extension; the progress message itself only shows for matched files.
				validFiles++;
			}
			catch(System.Exception ex)
			{
				// A failing file is logged and skipped, so one bad cloud file does not stop the
				// scan.
				Log.Writeln(ex.StackTrace);
			}

			if (isValidFile)
			{
				Log.Writeln(Log.CLOUD, "Check cloud files [" + validFiles + "]...");
				yield return MainManager.CreateMsg("Check cloud files [" + validFiles + "]...", 0.9f);
			}
		}


		// Pairs heads with data by base name, ignoring case. Example: heads "Base1" and "Base2"
		// with data "base1" and "Base3" keep only Base1, which takes base1's SizeData; Base2 and
		// Base3 are dropped below.
		for (int i = 0; i < STCloudFileInfosSave.Count; i++)
		{
			for (int j = 0; j < stCloudFileDataCheck.Count; j++)
			{
				if (STCloudFileInfosSave[i].FileName.ToLower() == stCloudFileDataCheck[j].FileName.ToLower())
				{
					STCloudFileInfosSave[i].SizeData = stCloudFileDataCheck[j].SizeData;
					STCloudFileInfosSave[i].IsCheckValid = true;
					stCloudFileDataCheck[j].IsCheckValid = true;
					break;
				}
			}
		}

		// Removes by index going forward; i-- makes up for the shift after RemoveAt, so no entry
		// is skipped.
		for (int i = 0; i < STCloudFileInfosSave.Count; i++)
		{
			if (!STCloudFileInfosSave[i].IsCheckValid)
			{
				STCloudFileInfosSave.RemoveAt(i);
				i--;
			}
		}

		// Trims the data list to paired entries only. It is not read again in this class until the
		// next rebuild clears it.
		for (int j = 0; j < stCloudFileDataCheck.Count; j++)
		{
			if (!stCloudFileDataCheck[j].IsCheckValid)
			{
				stCloudFileDataCheck.RemoveAt(j);
				j--;
			}
		}

		Log.Writeln(Log.CLOUD, "Save files found [" + STCloudFileInfosSave.Count + "]...");
		Log.Writeln(Log.CLOUD, "Save patterns found (Crews) [" + STCloudFileInfosPatternsColonists.Count + "]...");
		Log.Writeln(Log.CLOUD, "Save patterns found (Items) [" + STCloudFileInfosPatternsStartItems.Count + "]...");
		Log.Writeln(Log.CLOUD, "Save patterns found (Colonists) [" + STCloudFileInfosPatternsColonistSingle.Count + "]...");
		Log.Writeln(Log.CLOUD, "Save patterns found (Pets) [" + STCloudFileInfosPatternsAnimalSingle.Count + "]...");
	}

	//SaveAndLoadManager Functions

	//Moving Saves/Patterns to new names (colonists mod...)
	public static bool CloudMoveHead(string nameOriginal, string nameNew, byte[] data)
	{
		// Forgets the old cloud head and writes the given bytes under the new name in one
		// synchronous call. It needs nameOriginal to still be in the index, so it has to run
		// before RemoveSTCloudInfoAfterMove renames that entry.
		if (!IsCloudEnabled())
			return false;

		STCloudFileInfo sTCloudFileInfo = TryGetSTCloudFileInfoFileByName(nameOriginal);
		if (sTCloudFileInfo == null)
			return false;

		// FileForget drops the old name from cloud syncing before the new name is written.
		SteamRemoteStorage.FileForget(nameOriginal + ".achead");
		bool isWriteSuccessful = SteamRemoteStorage.FileWrite(nameNew + ".achead", data, data.Length);

		if (!isWriteSuccessful)
			return false;

		return true;
	}
	/// <summary>
	/// Moves the data file by reading the whole original, using the indexed SizeData, then
	/// forgetting it and writing the bytes under the new name. Returns false if the original is not
	/// indexed, the read returns zero bytes, or the write fails.
	/// </summary>
	public static bool CloudMoveData(string nameOriginal, string nameNew)
	{
		if (!IsCloudEnabled())
			return false;

		STCloudFileInfo sTCloudFileInfo = TryGetSTCloudFileInfoFileByName(nameOriginal);
		if (sTCloudFileInfo == null)
			return false;

		//Copy data
		byte[] data = new byte[sTCloudFileInfo.SizeData];

		int rSizeDataOriginal = SteamRemoteStorage.FileRead(nameOriginal + ".acdata", data, sTCloudFileInfo.SizeData);
		if (rSizeDataOriginal == 0)
			return false;

		//Copied save, move combination of file now
		SteamRemoteStorage.FileForget(nameOriginal + ".acdata");
		bool isWriteSuccessful = SteamRemoteStorage.FileWrite(nameNew + ".acdata", data, sTCloudFileInfo.SizeData);
		if (!isWriteSuccessful)
			return false;

		return true;
	}
	//Steam file deletion can't done that easily (delete steamid folders and backup from steam cloud overlay)
	public static bool RemoveSTCloudInfoAfterMove(string nameOriginal, string nameNew)
	{
		if (!IsCloudEnabled())
			return false;

		STCloudFileInfo sTCloudFileInfo = TryGetSTCloudFileInfoFileByName(nameOriginal);
		if (sTCloudFileInfo == null)
			return false;

		//Change name for moved/original removed cloud files
		sTCloudFileInfo.FileName = nameNew;

		return true;
	}

	#region DEBUG - Cloud specific

	/// <summary>
	/// Logs the name of each persisted head or data file in the cloud, without touching the index.
	/// </summary>
	public static void PrintAllSTCloudFileInfos()
	{
		if (!IsCloudEnabled())
			return;

		int count = SteamRemoteStorage.GetFileCount();

		for (int i = 0; i < count; i++)
		{
			int fileSize = 0;
			string fileName = SteamRemoteStorage.GetFileNameAndSize(i, out fileSize);

			if (!SteamRemoteStorage.FilePersisted(fileName))
				continue;

			//Save Files only!
			if (!SaveAndLoadManager.CheckEnding(fileName, ".achead") && !SaveAndLoadManager.CheckEnding(fileName, ".acdata"))
				continue;

			Log.Writeln(Log.CLOUD, fileName);
		}
	}

	#endregion

	//Called before each write to cloud
	public static bool PrepareCloudWrite()
	{
		// Resets the write state before a write: not finished, result none, valid true. The return
		// value tells the caller whether a cloud write should be attempted at all.
		ResultCloudWrite = EResult.k_EResultNone;
		IsCloudWriteFinished = false;
		IsCloudWriteValid = true;

		return IsCloudEnabled();
	}

	//Moved all file writes to cloud async to get rid of UI-freeze on writes
	//Save files
	public static bool WriteToCloudAsync(string fileName, byte[] cloudData)
	{
		if (!IsCloudEnabled())
			return false;

		ResultCloudWrite = EResult.k_EResultNone;

		// The write runs in the background. Completion comes back through the call result created
		// in Init, which sets IsCloudWriteFinished and IsCloudWriteValid. A true return means the
		// write was started, not that it succeeded.
		SteamAPICall_t apiCall = SteamRemoteStorage.FileWriteAsync(fileName, cloudData, (uint)cloudData.Length);
		m_RemoteStorageFileWriteAsyncComplete.Set(apiCall);

		return true;
	}

	/// <summary>
	/// Adds an index entry, or refreshes the one found by name ignoring case, after a save was
	/// written, so later trimming and moves see its sizes and RealTime.
	/// </summary>
	public static void AddSTCloudSaveInfo(string name, SaveHead saveHead, int sizeHead, int sizeData)
	{
		if (!IsCloudEnabled())
			return;

		STCloudFileInfo sTCloudFileInfo = TryGetSTCloudFileInfoFileByName(name);
		if (sTCloudFileInfo == null)
		{
			sTCloudFileInfo = new STCloudFileInfo();
			STCloudFileInfosSave.Add(sTCloudFileInfo);
		}

		sTCloudFileInfo.FileName = name;
		sTCloudFileInfo.SizeHead = sizeHead;
		sTCloudFileInfo.SizeData = sizeData;
		sTCloudFileInfo.SaveTime = saveHead.RealTime;
	}

    /// <summary>
    /// Created once in Init and reused for every async write.
    /// </summary>
    private static CallResult<RemoteStorageFileWriteAsyncComplete_t> m_RemoteStorageFileWriteAsyncComplete;
	static CallResult<RemoteStorageFileWriteAsyncComplete_t>.APIDispatchDelegate cbz;
	/// <summary>
	/// Runs when Steam reports the async write as done. The write counts as valid only if the
	/// result is k_EResultOK.
	/// </summary>
	private static void CallResultAsyncFileWrite(RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure)
	{
		IsCloudWriteFinished = true;

		ResultCloudWrite = pCallback.m_eResult;
		IsCloudWriteValid = ResultCloudWrite == EResult.k_EResultOK;
	}

	//Save files
	public static void TryDeleteSaveFileDirect(string name)
	{
		if (!IsCloudEnabled())
			return;

		// An unknown name does nothing, so deleting a save that was never in the cloud is
		// harmless.
		STCloudFileInfo sTCloudFileInfo = TryGetSTCloudFileInfoFileByName(name);
		if (sTCloudFileInfo != null)
			TryDeleteSaveFile(sTCloudFileInfo);
	}

	/// <summary>
	/// Keeps the newest MAX_CLOUD_SAVEFILES saves in the cloud. The list is sorted newest first;
	/// each delete removes index i from the list, so i stays the same until the count drops to the
	/// limit. Example: with 27 entries and a limit of 25, indexes 25 and 26 (the two oldest) are
	/// removed.
	/// </summary>
	public static void TryDeleteCloudSaveFilesOverMax()
	{
		if (!IsCloudEnabled())
			return;

		STCloudFileInfosSave.Sort((x, y) => y.SaveTime.CompareTo(x.SaveTime));

		int i = MAX_CLOUD_SAVEFILES;
		while (i < STCloudFileInfosSave.Count)
		{
			STCloudFileInfo sTCloudFileInfo = STCloudFileInfosSave[i];
			TryDeleteSaveFile(sTCloudFileInfo);

			// The local save with that name stays on disk but is no longer marked as synced.
			TrySetHeadFileUnClouded(sTCloudFileInfo.FileName, false);
		}
	}

	/// <summary>
	/// Sets the flag on every local save with a matching name, not only the first one.
	/// </summary>
	private static void TrySetHeadFileUnClouded(string name, bool isClouded)
	{
		for (int i = 0; i < SaveAndLoadManager.SaveFileInfos.Count; i++)
		{
			SaveFileInfo saveFileInfo = SaveAndLoadManager.SaveFileInfos[i];

			if (saveFileInfo.SaveHead.Name.ToLower() == name.ToLower())
				saveFileInfo.IsCloudSync = isClouded;
		}
	}

	/// <summary>
	/// Forgets both the head and data cloud files and drops the entry from the save index. Local
	/// files are not touched here.
	/// </summary>
	private static void TryDeleteSaveFile(STCloudFileInfo stCloudFileInfo)
	{
		if (!IsCloudEnabled())
			return;

		SteamRemoteStorage.FileForget(stCloudFileInfo.FileName + ".achead");
		SteamRemoteStorage.FileForget(stCloudFileInfo.FileName + ".acdata");

		STCloudFileInfosSave.Remove(stCloudFileInfo);
	}

	/// <summary>
	/// Looks up a save by name ignoring case, returning the first match or null.
	/// </summary>
	private static STCloudFileInfo TryGetSTCloudFileInfoFileByName(string name)
	{
		foreach (var pair in STCloudFileInfosSave)
		{
			if (pair.FileName.ToLower() == name.ToLower())
			{
				return pair;
			}
		}

		return null;
	}

	//Patterns
	public static void TryWriteSavePattern(SaveAndLoadManager.PATTERN_TYPE type, SavePattern save, string name, byte[] cloudData)
	{
		if (!IsCloudEnabled())
			return;

		// The pattern write is synchronous. On failure the index is left unchanged and no trimming
		// runs.
		bool isSuccessful = SteamRemoteStorage.FileWrite(name + GetEndByPatternType(type), cloudData, cloudData.Length);
		if (isSuccessful)
		{
			List<STCloudFileInfo> cloudInfos = GetSTCloudInfosByType(type);
			STCloudFileInfo stCloudPattern = TryGetSTCloudFileInfoPatternByName(cloudInfos, name);
			if (stCloudPattern == null)
			{
				stCloudPattern = new STCloudFileInfo();
				cloudInfos.Add(stCloudPattern);
			}

			stCloudPattern.FileName = name;
			stCloudPattern.SaveTime = save.SaveTime;
			stCloudPattern.SizeData = cloudData.Length;

			// Trimming happens after the upsert, so a freshly written pattern older than
			// MAX_CLOUD_PATTERNS others of its kind is itself forgotten right away.
			TryDeleteSavePatternsOverMax(type);
		}
	}

	/// <summary>
	/// Same newest-first trim as for saves. Each TryDeleteSavePattern call removes the entry at
	/// index i from the list, so the loop shrinks the list to the limit.
	/// </summary>
	private static void TryDeleteSavePatternsOverMax(SaveAndLoadManager.PATTERN_TYPE type)
	{
		List<STCloudFileInfo> cloudInfos = GetSTCloudInfosByType(type);

		cloudInfos.Sort((x, y) => y.SaveTime.CompareTo(x.SaveTime));

		int i = MAX_CLOUD_PATTERNS;
		while (i < cloudInfos.Count)
		{
			STCloudFileInfo sTCloudFileInfo = cloudInfos[i];
			TryDeleteSavePattern(type, sTCloudFileInfo.FileName);
		}
	}

	public static void TryDeleteSavePattern(SaveAndLoadManager.PATTERN_TYPE type, string name)
	{
		if (!IsCloudEnabled())
			return;

		// Forgets the cloud file even when no index entry has that name.
		SteamRemoteStorage.FileForget(name + GetEndByPatternType(type));

		List<STCloudFileInfo> cloudInfos = GetSTCloudInfosByType(type);
		STCloudFileInfo stCloudPattern = TryGetSTCloudFileInfoPatternByName(cloudInfos, name);
		if (stCloudPattern != null)
			cloudInfos.Remove(stCloudPattern);
	}

	/// <summary>
	/// Returns the live index list for a kind, or null for any kind not listed, so callers must
	/// pass one of the four handled kinds.
	/// </summary>
	private static List<STCloudFileInfo> GetSTCloudInfosByType(SaveAndLoadManager.PATTERN_TYPE type)
	{
		List<STCloudFileInfo> cloudInfos = null;

		if (type == SaveAndLoadManager.PATTERN_TYPE.START_ITEMS)
			cloudInfos = STCloudFileInfosPatternsStartItems;
		else if (type == SaveAndLoadManager.PATTERN_TYPE.COLONISTS)
			cloudInfos = STCloudFileInfosPatternsColonists;
		else if (type == SaveAndLoadManager.PATTERN_TYPE.COLONIST_SINGLE)
			cloudInfos = STCloudFileInfosPatternsColonistSingle;
		else if (type == SaveAndLoadManager.PATTERN_TYPE.ANIMALS_SINGLE)
			cloudInfos = STCloudFileInfosPatternsAnimalSingle;

		return cloudInfos;
	}

	private static STCloudFileInfo TryGetSTCloudFileInfoPatternByName(List<STCloudFileInfo> stCloudInfos, string name)
	{
		foreach (var pair in stCloudInfos)
		{
			if (pair.FileName.ToLower() == name.ToLower())
			{
				return pair;
			}
		}

		return null;
	}

	/// <summary>
	/// Extension for each pattern kind; any other kind gets ".unknown".
	/// </summary>
	private static string GetEndByPatternType(SaveAndLoadManager.PATTERN_TYPE type)
	{
		if (type == SaveAndLoadManager.PATTERN_TYPE.START_ITEMS)
			return ".acpite";
		else if (type == SaveAndLoadManager.PATTERN_TYPE.COLONISTS)
			return ".acpcol";
		else if (type == SaveAndLoadManager.PATTERN_TYPE.COLONIST_SINGLE)
			return ".acpcos";
		else if (type == SaveAndLoadManager.PATTERN_TYPE.ANIMALS_SINGLE)
			return ".acpans";
		else
			return ".unknown";
	}

	//Set if on startup (to restore from UI after map change valid cloud clouded-sync info)
	public static void TrySetPatternsClouded(SaveAndLoadManager.PATTERN_TYPE type, List<SavePattern> savePatterns)
	{
		// Marks each local pattern as synced exactly when its name, ignoring case, is in the cloud
		// index for that kind; with an empty index, all become unsynced.
		List<STCloudFileInfo> cloudInfos = GetSTCloudInfosByType(type);

		foreach (SavePattern savePattern in savePatterns)
		{
			savePattern.IsCloudSync = TryGetSTCloudFileInfoPatternByName(cloudInfos, savePattern.Name) != null;
		}
	}

	//Cloud enabled for app toggles with UI button
	public static bool IsCloudEnabledForApp()
	{
		// Returns the cached flag; it does not ask Steam again.
		if (!SteamManager.Initialized)
			return false;

		return IS_CLOUD_ENABLED_FOR_APP;
	}

	public static void EnabledCloudForApp(bool isCloudEnabled)
	{
		if (!SteamManager.Initialized)
			return;

		// Reads the setting back from Steam instead of trusting the argument. IS_CLOUD_SYNCED is
		// left alone, so turning cloud back on here does not re-enable IsCloudEnabled.
		SteamRemoteStorage.SetCloudEnabledForApp(isCloudEnabled);
		IS_CLOUD_ENABLED_FOR_APP = SteamRemoteStorage.IsCloudEnabledForApp();

		Log.Writeln(Log.CLOUD, "IsCloudEnabledForApp: " + IS_CLOUD_ENABLED_FOR_APP);
	}

	public static void DisableCloudForApp()
	{
		if (!SteamManager.Initialized)
			return;

		// Turns cloud off, clears the index, and clears the synced flag, so every cloud path below
		// IsCloudEnabled stops working until Init runs again.
		SteamRemoteStorage.SetCloudEnabledForApp(false);
		IS_CLOUD_ENABLED_FOR_APP = false;

		ClearLocalCloud();
		IS_CLOUD_SYNCED = false;
	}

	/// <summary>
	/// Empties every index list, then marks all local patterns and saves as not synced and rebuilds
	/// the save/load slots so the UI shows the change.
	/// </summary>
	private static void ClearLocalCloud()
	{
		//Clear all cloud infos
		STCloudFileInfosSave.Clear();
		stCloudFileDataCheck.Clear();
		STCloudFileInfosPatternsColonists.Clear();
		STCloudFileInfosPatternsStartItems.Clear();
		STCloudFileInfosPatternsColonistSingle.Clear();
		STCloudFileInfosPatternsAnimalSingle.Clear();

		//Set all un-clouded
		TrySetPatternsClouded(SaveAndLoadManager.PATTERN_TYPE.COLONISTS, SaveAndLoadManager.SavePatternsColonists);
		TrySetPatternsClouded(SaveAndLoadManager.PATTERN_TYPE.START_ITEMS, SaveAndLoadManager.SavePatternsStartItems);
		TrySetPatternsClouded(SaveAndLoadManager.PATTERN_TYPE.COLONIST_SINGLE, SaveAndLoadManager.SavePatternsColonistSingle);
		TrySetPatternsClouded(SaveAndLoadManager.PATTERN_TYPE.ANIMALS_SINGLE, SaveAndLoadManager.SavePatternsAnimalSingle);

		//Set all save files un-clouded
		for (int i = 0; i < SaveAndLoadManager.SaveFileInfos.Count; i++)
		{
			SaveFileInfo saveFileInfo = SaveAndLoadManager.SaveFileInfos[i];
			saveFileInfo.IsCloudSync = false;
		}

		MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();
	}

	//Button function to fully clear the cloud
	public static void TryClearCloudCompletely()
	{
		// Forgets every persisted file in the app's cloud, whatever its extension, then clears the
		// local index and sync flags.
		if (!IsCloudEnabled())
			return;

		int count = SteamRemoteStorage.GetFileCount();

		for (int i = 0; i < count; i++)
		{
			int fileSize = 0;
			string fileName = SteamRemoteStorage.GetFileNameAndSize(i, out fileSize);

			if (string.IsNullOrEmpty(fileName))
				continue;
			if (!SteamRemoteStorage.FilePersisted(fileName))
				continue;

			SteamRemoteStorage.FileForget(fileName);
		}

		Log.Writeln(Log.CLOUD, "All cloud saves cleared!");

		ClearLocalCloud();
		Log.Writeln(Log.CLOUD, "Local cloud cleared!");
	}

	/// <summary>
	/// Adds up the byte sizes of all persisted cloud files, returning 0 when the cloud is disabled.
	/// Example: files of 1200 and 800 bytes give 2000.
	/// </summary>
	public static int RecalculateCloudSize()
	{
		int count = 0;
		if (!IsCloudEnabled())
			return count;


		int fileCount = SteamRemoteStorage.GetFileCount();

		for (int i = 0; i < fileCount; i++)
		{
			int fileSize = 0;
			string fileName = SteamRemoteStorage.GetFileNameAndSize(i, out fileSize);

			if (string.IsNullOrEmpty(fileName))
				continue;
			if (!SteamRemoteStorage.FilePersisted(fileName))
				continue;

			count += fileSize;
		}

		return count;
	}
}
