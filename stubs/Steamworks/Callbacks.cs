// Stands in for Steam's callback plumbing: Callback<T> listens for a posted event, CallResult<T> for the result of one call.
// Everything posted waits in a queue until SteamAPI.RunCallbacks delivers it; nothing arrives from outside this process.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;

		public SteamAPICall_t(ulong value)
		{
			m_SteamAPICall = value;
		}
	}

	public sealed class Callback<T> where T : struct
	{
		public delegate void DispatchDelegate(T param);

		private static readonly List<Callback<T>> listeners = new List<Callback<T>>();
		private readonly DispatchDelegate func;

		private Callback(DispatchDelegate func)
		{
			this.func = func;
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>(func);
			listeners.Add(callback);
			return callback;
		}

		internal static void Dispatch(T data)
		{
			foreach (Callback<T> callback in listeners.ToArray())
				callback.func(data);
		}
	}

	public sealed class CallResult<T> where T : struct
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		// One call at a time per CallResult: Set on a new call drops the one it waited for.
		private static readonly Dictionary<ulong, CallResult<T>> waiting = new Dictionary<ulong, CallResult<T>>();
		private readonly APIDispatchDelegate func;
		private ulong call;

		private CallResult(APIDispatchDelegate func)
		{
			this.func = func;
		}

		public static CallResult<T> Create(APIDispatchDelegate func)
		{
			return new CallResult<T>(func);
		}

		public void Set(SteamAPICall_t hAPICall)
		{
			if (call != 0)
				waiting.Remove(call);
			call = hAPICall.m_SteamAPICall;
			waiting[call] = this;
		}

		internal static void Deliver(ulong call, T data, bool ioFailure)
		{
			if (!waiting.Remove(call, out CallResult<T> callResult))
				return;
			callResult.call = 0;
			callResult.func(data, ioFailure);
		}
	}

	/// <summary>The queue behind SteamAPI.RunCallbacks.</summary>
	internal static class CallbackQueue
	{
		private static readonly List<Action> pending = new List<Action>();
		private static ulong lastCall;

		/// <summary>Queues an event for every Callback&lt;T&gt; listening at delivery time.</summary>
		internal static void Post<T>(T data) where T : struct
		{
			pending.Add(() => Callback<T>.Dispatch(data));
		}

		/// <summary>Queues the result of a call and returns the call's handle for CallResult&lt;T&gt;.Set.</summary>
		internal static SteamAPICall_t PostResult<T>(T data, bool ioFailure = false) where T : struct
		{
			ulong call = ++lastCall;
			pending.Add(() => CallResult<T>.Deliver(call, data, ioFailure));
			return new SteamAPICall_t(call);
		}

		/// <summary>Delivers what was queued before this call; what handlers post now waits for the next run.</summary>
		internal static void Run()
		{
			if (pending.Count == 0)
				return;
			Action[] batch = pending.ToArray();
			pending.Clear();
			foreach (Action deliver in batch)
				deliver();
		}
	}
}
