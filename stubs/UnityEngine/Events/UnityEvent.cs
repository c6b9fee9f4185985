// Stand-in for UnityEngine.Events: a parameterless event whose listeners run in the order added.
// No persistent (inspector-wired) listeners: only those added from code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		// A listener may add or remove listeners while running; this call runs the ones present at its start.
		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}
}
