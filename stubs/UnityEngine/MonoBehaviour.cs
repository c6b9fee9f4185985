// Stand-in for Unity's MonoBehaviour and coroutines: message methods (Awake, OnEnable, Start, Update,
// LateUpdate, FixedUpdate, OnDisable, OnDestroy) found by reflection and driven by HeadlessPlayer's frame
// loop; coroutines with null, WaitForSeconds, WaitForEndOfFrame, WaitUntil/While, nested
// IEnumerator, Coroutine and AsyncOperation. No physics or input messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal static int s_SuppressMessages;
		internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, Count }

		sealed class Messages
		{
			public readonly MethodInfo[] methods = new MethodInfo[(int)Msg.Count];
			public readonly Action<MonoBehaviour>[] calls = new Action<MonoBehaviour>[(int)Msg.Count];
		}
		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();

		static Messages MessagesOf(Type type)
		{
			if (s_Messages.TryGetValue(type, out var m)) return m;
			m = new Messages();
			for (int i = 0; i < (int)Msg.Count; i++)
			{
				string n = ((Msg)i).ToString();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo mi = t.GetMethod(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (mi == null) continue;
					m.methods[i] = mi;
					if (mi.ReturnType == typeof(void))
						m.calls[i] = (Action<MonoBehaviour>)typeof(MonoBehaviour).GetMethod(nameof(MakeCall), BindingFlags.Static | BindingFlags.NonPublic)
							.MakeGenericMethod(mi.DeclaringType).Invoke(null, new object[] { mi });
					break;
				}
			}
			s_Messages[type] = m;
			return m;
		}
		static Action<MonoBehaviour> MakeCall<T>(MethodInfo mi) where T : MonoBehaviour
		{
			var d = (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), mi);
			return mb => d((T)mb);
		}

		internal bool HasMessage(Msg msg) => MessagesOf(GetType()).methods[(int)msg] != null;

		internal void SendMessageNamed(Msg msg)
		{
			if (s_SuppressMessages > 0) return;
			Messages m = MessagesOf(GetType());
			MethodInfo mi = m.methods[(int)msg];
			if (mi == null) return;
			try
			{
				if (m.calls[(int)msg] != null) m.calls[(int)msg](this);
				else
				{
					// IEnumerator Start() runs as a coroutine
					object r = mi.Invoke(this, null);
					if (r is IEnumerator e) StartCoroutine(e);
				}
			}
			catch (TargetInvocationException e) when (e.InnerException != null) { Debug.LogException(e.InnerException, this); }
			catch (Exception e) { Debug.LogException(e, this); }
		}

		internal void SendAwake()
		{
			HeadlessPlayer.Register(this);
			SendMessageNamed(Msg.Awake);
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Unlike Unity, which also has StartCoroutine and StopCoroutine overloads that take a
			// method name as a string, this stub offers only the IEnumerator and Coroutine forms.
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			HeadlessPlayer.s_Coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(IEnumerator routine)
		{
			if (routine == null) return;
			foreach (var co in HeadlessPlayer.s_Coroutines.ToArray()) if (co.m_Owner == this && co.m_Routine == routine) co.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
		public void StopAllCoroutines()
		{
			foreach (var co in HeadlessPlayer.s_Coroutines.ToArray()) if (co.m_Owner == this) co.Stop();
		}
		internal static void StopCoroutinesOf(GameObject go)
		{
			foreach (var co in HeadlessPlayer.s_Coroutines.ToArray()) if (co.m_Owner.m_GameObject == go) co.Stop();
		}
	}

	public class YieldInstruction { }

	// A running coroutine: steps its IEnumerator and waits on what it yields.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal bool m_Done;
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_YieldFrame;
		internal Coroutine m_Child;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}

		internal void Stop()
		{
			if (m_Done) return;
			m_Done = true;
			m_Child?.Stop();
			HeadlessPlayer.s_Coroutines.Remove(this);
		}

		// true when the thing it waits on lets it go on in the given phase
		internal bool Ready(bool endOfFrame)
		{
			if (m_YieldFrame >= Time.frameCount && !(endOfFrame && m_Wait is WaitForEndOfFrame)) return false;
			switch (m_Wait)
			{
				case null: return !endOfFrame;
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time + 1E-05f >= m_WaitUntil;
				case Coroutine c: return !endOfFrame && c.m_Done;
				case CustomYieldInstruction cy: return !endOfFrame && !cy.keepWaiting;
				case AsyncOperation op: return !endOfFrame && op.isDone;
				default: return !endOfFrame;
			}
		}

		internal void Step()
		{
			if (m_Done) return;
			bool more;
			try { more = m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e, m_Owner); more = false; }
			if (!more || m_Owner.m_Destroyed) { Finish(); return; }
			object y = m_Routine.Current;
			m_YieldFrame = Time.frameCount;
			m_Wait = y;
			m_Child = null;
			switch (y)
			{
				case WaitForSeconds w: m_WaitUntil = Time.time + w.m_Seconds; break;
				case CustomYieldInstruction _: break;
				case IEnumerator nested:
					var child = new Coroutine(m_Owner, nested);
					HeadlessPlayer.s_Coroutines.Add(child);
					m_Child = child;
					m_Wait = child;
					child.Step();
					break;
				case Coroutine c when c.m_Done: m_YieldFrame = Time.frameCount - 1; Step(); break;
			}
		}

		// a coroutine waiting on this one goes on in the same frame, as in Unity
		void Finish()
		{
			m_Done = true;
			HeadlessPlayer.s_Coroutines.Remove(this);
			foreach (var co in HeadlessPlayer.s_Coroutines.ToArray())
				if (!co.m_Done && ReferenceEquals(co.m_Wait, this)) { co.m_YieldFrame = Time.frameCount - 1; co.Step(); }
		}
	}

	public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => m_Predicate();
	}
	// A scene load in progress: done once the frame loop has run the scene's builder.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		/// <summary>
		/// Unity's AsyncOperation also has a completed event, allowSceneActivation and priority,
		/// and this stub has none of them, so code that holds a load back or reacts to the event
		/// does not compile against it.
		/// </summary>
		public bool isDone => m_Done;
		public float progress => m_Done ? 1f : m_Progress;
		internal void Complete() { m_Done = true; m_Progress = 1f; }
	}
}
