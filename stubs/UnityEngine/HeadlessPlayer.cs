// Not a Unity API: the host's frame loop that stands in for Unity's player. RunFrame advances Time by a
// fixed step and Input by a frame, and runs Start, FixedUpdate, Update, coroutines, LateUpdate, end-of-frame
// coroutines and the deferred Destroy calls; scenes are built by the builders registered by name; the host
// can find a scene's instance of a type. No rendering, no vsync wait.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class HeadlessPlayer
	{
		public const float FrameSeconds = 0.02f;

		// fired once at the start of each frame (network delivery hooks in here)
		public static event Action OnFrame;
		public static bool QuitRequested { get; internal set; }
		// a new run (the start, a test's input file) is not quit yet
		public static void NewRun() => QuitRequested = false;

		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> s_Starts = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_Updates = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_LateUpdates = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_FixedUpdates = new List<MonoBehaviour>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<(string name, AsyncOperation op, SceneManagement.LoadSceneMode mode)> s_PendingLoads = new List<(string, AsyncOperation, SceneManagement.LoadSceneMode)>();
		static double s_FixedTime;

		// The host's answer when the game asks a blank placeholder GameObject for a component it lacks
		// (null: it has none); MarkPlaceholder makes a host-built object such a placeholder.
		public static Func<GameObject, Type, Component> SupplyPlaceholderComponent;
		public static void MarkPlaceholder(GameObject go) => go.m_IsPlaceholder = true;

		public static void RegisterScene(string name, Action builder) => s_Scenes[name] = builder;
		internal static bool HasScene(string name) => s_Scenes.ContainsKey(name);
		internal static void BuildScene(string name) => s_Scenes[name]();
		internal static void QueueSceneLoad(string name, AsyncOperation op, SceneManagement.LoadSceneMode mode) => s_PendingLoads.Add((name, op, mode));

		internal static void Register(MonoBehaviour mb)
		{
			s_Starts.Add(mb);
			if (mb.HasMessage(MonoBehaviour.Msg.Update)) s_Updates.Add(mb);
			if (mb.HasMessage(MonoBehaviour.Msg.LateUpdate)) s_LateUpdates.Add(mb);
			if (mb.HasMessage(MonoBehaviour.Msg.FixedUpdate)) s_FixedUpdates.Add(mb);
		}
		internal static void QueueDestroy(Object obj) => s_DestroyQueue.Add(obj);

		// the scene's live instance of a component type, an active one first (the input file's class names)
		public static Component FindInstance(Type type)
		{
			Component found = null;
			foreach (var go in GameObject.s_All)
				foreach (var c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
					{
						if (go.activeInHierarchy) return c;
						found = found ?? c;
					}
			return found;
		}

		public static void RunFrame()
		{
			Time.Advance(FrameSeconds);
			Input.NextFrame();
			OnFrame?.Invoke();
			LoadPendingScenes();
			RunStarts();
			while (s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1E-9)
			{
				s_FixedTime += Time.fixedDeltaTime;
				Call(s_FixedUpdates, MonoBehaviour.Msg.FixedUpdate);
			}
			Call(s_Updates, MonoBehaviour.Msg.Update);
			RunCoroutines(false);
			Call(s_LateUpdates, MonoBehaviour.Msg.LateUpdate);
			RunCoroutines(true);
			FlushDestroyed();
		}

		static void LoadPendingScenes()
		{
			if (s_PendingLoads.Count == 0) return;
			var loads = s_PendingLoads.ToArray();
			s_PendingLoads.Clear();
			foreach (var (name, op, mode) in loads)
			{
				SceneManagement.SceneManager.LoadNow(name, mode);
				op.Complete();
			}
		}

		static void RunStarts()
		{
			for (int guard = 0; guard < 100 && s_Starts.Count > 0; guard++)
			{
				bool any = false;
				foreach (var mb in s_Starts.ToArray())
				{
					if (mb.m_Destroyed) { s_Starts.Remove(mb); continue; }
					if (mb.m_Started || !mb.isActiveAndEnabled) continue;
					mb.m_Started = true;
					s_Starts.Remove(mb);
					any = true;
					mb.SendMessageNamed(MonoBehaviour.Msg.Start);
				}
				if (!any) break;
			}
		}

		static void Call(List<MonoBehaviour> list, MonoBehaviour.Msg msg)
		{
			bool prune = false;
			foreach (var mb in list.ToArray())
			{
				if (mb.m_Destroyed) { prune = true; continue; }
				if (!mb.m_Started || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
				mb.SendMessageNamed(msg);
			}
			if (prune) list.RemoveAll(mb => mb.m_Destroyed);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { co.Stop(); continue; }
				if (co.Ready(endOfFrame)) co.Step();
			}
		}

		static void FlushDestroyed()
		{
			while (s_DestroyQueue.Count > 0)
			{
				var batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (var o in batch) if (!o.m_Destroyed) o.DestroyNow();
			}
		}
	}
}
