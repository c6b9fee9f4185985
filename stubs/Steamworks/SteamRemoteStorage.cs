// Stands in for Steam's cloud files: each file is a real file in a local folder (env var STEAM_CLOUD_PATH, else <persistentDataPath>/steamcloud/).
// "Forgotten" files stay on disk but are no longer persisted; the app's cloud switch is kept there too. Nothing is uploaded; size quotas are not kept.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
	public static class SteamRemoteStorage
	{
		// Bookkeeping lives in a subfolder, which the file list (top-level files only) never shows.
		private const string STATE_FOLDER = ".local";
		private const string FORGOTTEN_LIST = "forgotten.txt";
		private const string APP_DISABLED_MARK = "cloud-disabled-for-app";

		private static string root;
		private static HashSet<string> forgotten;

		private static string Root
		{
			get
			{
				if (root == null)
				{
					string path = Environment.GetEnvironmentVariable("STEAM_CLOUD_PATH");
					if (string.IsNullOrEmpty(path))
						path = Path.Combine(Application.persistentDataPath, "steamcloud");
					root = Path.GetFullPath(path);
					Directory.CreateDirectory(Path.Combine(root, STATE_FOLDER));
				}
				return root;
			}
		}

		private static HashSet<string> Forgotten
		{
			get
			{
				if (forgotten == null)
				{
					string list = Path.Combine(Root, STATE_FOLDER, FORGOTTEN_LIST);
					forgotten = File.Exists(list) ? new HashSet<string>(File.ReadAllLines(list), StringComparer.Ordinal) : new HashSet<string>(StringComparer.Ordinal);
				}
				return forgotten;
			}
		}

		private static void SaveForgotten()
		{
			File.WriteAllLines(Path.Combine(Root, STATE_FOLDER, FORGOTTEN_LIST), Forgotten);
		}

		/// <summary>A cloud file name is one plain file name inside the folder; anything else is refused (null).</summary>
		private static string PathOf(string pchFile)
		{
			if (string.IsNullOrEmpty(pchFile) || pchFile != Path.GetFileName(pchFile) || pchFile == "." || pchFile == "..")
				return null;
			return Path.Combine(Root, pchFile);
		}

		private static string[] ListFiles()
		{
			string[] paths = Directory.GetFiles(Root);
			for (int i = 0; i < paths.Length; i++)
				paths[i] = Path.GetFileName(paths[i]);
			Array.Sort(paths, StringComparer.Ordinal);
			return paths;
		}

		/// <summary>Writes the first cubData bytes; a written file is persisted again even if it was forgotten.</summary>
		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			string path = PathOf(pchFile);
			if (path == null || pvData == null || cubData < 0 || cubData > pvData.Length)
				return false;
			try
			{
				using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
					stream.Write(pvData, 0, cubData);
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			if (Forgotten.Remove(pchFile))
				SaveForgotten();
			return true;
		}

		/// <summary>Writes at once; the RemoteStorageFileWriteAsyncComplete_t result waits for SteamAPI.RunCallbacks.</summary>
		public static SteamAPICall_t FileWriteAsync(string pchFile, byte[] pvData, uint cubData)
		{
			bool isWritten = cubData <= int.MaxValue && FileWrite(pchFile, pvData, (int)cubData);
			RemoteStorageFileWriteAsyncComplete_t result = new RemoteStorageFileWriteAsyncComplete_t() { m_eResult = isWritten ? EResult.k_EResultOK : EResult.k_EResultFail };
			return CallbackQueue.PostResult(result);
		}

		/// <summary>Returns the number of bytes read: at most cubDataToRead, 0 when the file is missing.</summary>
		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			string path = PathOf(pchFile);
			if (path == null || pvData == null || !File.Exists(path))
				return 0;
			int count = Math.Min(cubDataToRead, pvData.Length);
			if (count <= 0)
				return 0;
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				int total = 0;
				int read;
				while (total < count && (read = stream.Read(pvData, total, count - total)) > 0)
					total += read;
				return total;
			}
		}

		/// <summary>Stops persisting the file; it stays readable and listed.</summary>
		public static bool FileForget(string pchFile)
		{
			string path = PathOf(pchFile);
			if (path == null || !File.Exists(path))
				return false;
			if (Forgotten.Add(pchFile))
				SaveForgotten();
			return true;
		}

		public static bool FilePersisted(string pchFile)
		{
			string path = PathOf(pchFile);
			return path != null && File.Exists(path) && !Forgotten.Contains(pchFile);
		}

		public static int GetFileCount()
		{
			return ListFiles().Length;
		}

		/// <summary>Files in name order; an index out of range gives "" and size 0.</summary>
		public static string GetFileNameAndSize(int iFile, out int pnFileSizeInBytes)
		{
			string[] names = ListFiles();
			if (iFile < 0 || iFile >= names.Length)
			{
				pnFileSizeInBytes = 0;
				return string.Empty;
			}
			pnFileSizeInBytes = (int)Math.Min(new FileInfo(Path.Combine(Root, names[iFile])).Length, int.MaxValue);
			return names[iFile];
		}

		/// <summary>The user's account-wide cloud switch: always on for the local user.</summary>
		public static bool IsCloudEnabledForAccount()
		{
			return true;
		}

		public static bool IsCloudEnabledForApp()
		{
			return !File.Exists(Path.Combine(Root, STATE_FOLDER, APP_DISABLED_MARK));
		}

		public static void SetCloudEnabledForApp(bool bEnabled)
		{
			string mark = Path.Combine(Root, STATE_FOLDER, APP_DISABLED_MARK);
			if (bEnabled)
				File.Delete(mark);
			else
				File.WriteAllText(mark, string.Empty);
		}
	}
}
