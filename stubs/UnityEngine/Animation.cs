// Stand-in for Unity's Animator: keeps parameters, layer weights and the state each layer plays (its
// normalised time advances on Update, a state lasting one second); no clip is evaluated, no bone moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public sealed class AnimatorControllerParameter
	{
		public string name { get; internal set; }
		public AnimatorControllerParameterType type { get; internal set; }
	}

	public sealed class AnimationClip : Object { }

	public struct AnimatorStateInfo
	{
		internal int m_Hash;
		internal float m_Time;
		public int fullPathHash => m_Hash;
		/// <summary>
		/// Both hashes are the same hash of the bare state name, whereas Unity's full path hash
		/// also takes in the layer name.
		/// </summary>
		public int shortNameHash => m_Hash;
		public int tagHash => 0;
		public float normalizedTime => m_Time;
	}
	// no transitions run here: every layer is in its state
	public struct AnimatorTransitionInfo { }
	public struct AnimatorClipInfo
	{
		internal AnimationClip m_Clip;
		public AnimationClip clip => m_Clip;
	}

	public sealed class Animator : Behaviour
	{
		sealed class Layer { public float weight; public string state = "Default"; public float time; public AnimationClip clip; }
		readonly List<Layer> m_Layers = new List<Layer> { new Layer { weight = 1f } };
		readonly List<AnimatorControllerParameter> m_Params = new List<AnimatorControllerParameter>();
		readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

		public int layerCount => m_Layers.Count;
		public int parameterCount => m_Params.Count;
		public AnimatorControllerParameter[] parameters => m_Params.ToArray();

		// the names of the states hashed so far, so that a state can be played by its hash
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

		static int Hash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name ?? "") h = (h ^ c) * 16777619;
				s_Names[(int)h] = name;
				return (int)h;
			}
		}

		/// <summary>
		/// An index past the last layer adds default layers up to it instead of failing, unlike
		/// Unity, which logs an error for an invalid layer index.
		/// </summary>
		Layer L(int index) { while (m_Layers.Count <= index) m_Layers.Add(new Layer()); return m_Layers[index]; }
		void Set(string name, float v, AnimatorControllerParameterType type)
		{
			// Any name becomes a parameter on its first set, unlike Unity, which warns that a
			// parameter the controller lacks does not exist.
			if (!m_Values.ContainsKey(name)) m_Params.Add(new AnimatorControllerParameter { name = name, type = type });
			m_Values[name] = v;
		}
		float Get(string name) => m_Values.TryGetValue(name, out float v) ? v : 0f;

		public void SetFloat(string name, float value) => Set(name, value, AnimatorControllerParameterType.Float);
		public float GetFloat(string name) => Get(name);
		public void SetInteger(string name, int value) => Set(name, value, AnimatorControllerParameterType.Int);
		public int GetInteger(string name) => (int)Get(name);
		public void SetBool(string name, bool value) => Set(name, value ? 1f : 0f, AnimatorControllerParameterType.Bool);
		public bool GetBool(string name) => Get(name) != 0f;
		/// <summary>
		/// A trigger stays set here, because no transition ever consumes it as Unity's would.
		/// </summary>
		public void SetTrigger(string name) => Set(name, 1f, AnimatorControllerParameterType.Trigger);
		public void SetLayerWeight(int layerIndex, float weight) => L(layerIndex).weight = weight;
		public float GetLayerWeight(int layerIndex) => L(layerIndex).weight;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Layer l = L(layer < 0 ? 0 : layer);
			if (l.state != stateName) { l.state = stateName; l.clip = null; l.time = 0f; }
			if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime;
		}
		// as Unity, a hash of no known state plays nothing
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			if (s_Names.TryGetValue(stateNameHash, out string name)) Play(name, layer, normalizedTime);
		}
		// the state is entered at once (there is no blend to wait for)
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer, float.NegativeInfinity);
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime) => Play(stateName, layer, normalizedTimeOffset);

		public void Update(float deltaTime) { foreach (var l in m_Layers) l.time += deltaTime; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = L(layerIndex);
			return new AnimatorStateInfo { m_Hash = Hash(l.state), m_Time = l.time };
		}
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => default;
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			Layer l = L(layerIndex);
			if (l.clip == null) l.clip = new AnimationClip { name = l.state };
			return new[] { new AnimatorClipInfo { m_Clip = l.clip } };
		}
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
	}
}
