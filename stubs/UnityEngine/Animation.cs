// Stand-in for Unity's Animator: keeps parameters, layer weights and the state each layer plays (its
// normalised time advances on Update); no animation clips are evaluated and no bones move.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

	public sealed class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
		public int nameHash => Animator.StringToHash(name);
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
	}

	public class Motion : Object { }
	public sealed class AnimationClip : Motion
	{
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 60f;
		public bool isLooping { get; set; }
	}
	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }

	public struct AnimatorStateInfo
	{
		internal int m_Hash, m_Tag;
		internal float m_Time, m_Length;
		public int fullPathHash => m_Hash;
		public int shortNameHash => m_Hash;
		public int nameHash => m_Hash;
		public int tagHash => m_Tag;
		public float normalizedTime => m_Time;
		public float length => m_Length;
		public float speed => 1f;
		public bool loop => false;
		public bool IsName(string name) => Animator.StringToHash(name) == m_Hash;
		public bool IsTag(string tag) => Animator.StringToHash(tag) == m_Tag;
	}
	public struct AnimatorTransitionInfo
	{
		public int fullPathHash => 0;
		public int nameHash => 0;
		public float normalizedTime => 0f;
		public float duration => 0f;
		public bool anyState => false;
	}
	public struct AnimatorClipInfo
	{
		internal AnimationClip m_Clip;
		public AnimationClip clip => m_Clip;
		public float weight => 1f;
	}

	public sealed class Animator : Behaviour
	{
		sealed class Layer { public float weight; public string state = "Default"; public float time; public AnimationClip clip; }
		readonly List<Layer> m_Layers = new List<Layer> { new Layer { weight = 1f } };
		readonly List<AnimatorControllerParameter> m_Params = new List<AnimatorControllerParameter>();
		readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool keepAnimatorControllerStateOnDisable { get; set; }
		public int layerCount => m_Layers.Count;
		public int parameterCount => m_Params.Count;
		public AnimatorControllerParameter[] parameters => m_Params.ToArray();

		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name ?? "") h = (h ^ c) * 16777619;
				return (int)h;
			}
		}

		Layer L(int index) { while (m_Layers.Count <= index) m_Layers.Add(new Layer()); return m_Layers[index]; }
		void Set(string name, float v, AnimatorControllerParameterType type)
		{
			if (!m_Values.ContainsKey(name)) m_Params.Add(new AnimatorControllerParameter { name = name, type = type });
			m_Values[name] = v;
		}
		float Get(string name) => m_Values.TryGetValue(name, out float v) ? v : 0f;
		string Name(int hash) { foreach (var p in m_Params) if (StringToHash(p.name) == hash) return p.name; return "#" + hash; }

		public void SetFloat(string name, float value) => Set(name, value, AnimatorControllerParameterType.Float);
		public void SetFloat(int id, float value) => SetFloat(Name(id), value);
		public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
		public float GetFloat(string name) => Get(name);
		public float GetFloat(int id) => Get(Name(id));
		public void SetInteger(string name, int value) => Set(name, value, AnimatorControllerParameterType.Int);
		public void SetInteger(int id, int value) => SetInteger(Name(id), value);
		public int GetInteger(string name) => (int)Get(name);
		public int GetInteger(int id) => (int)Get(Name(id));
		public void SetBool(string name, bool value) => Set(name, value ? 1f : 0f, AnimatorControllerParameterType.Bool);
		public void SetBool(int id, bool value) => SetBool(Name(id), value);
		public bool GetBool(string name) => Get(name) != 0f;
		public bool GetBool(int id) => Get(Name(id)) != 0f;
		public void SetTrigger(string name) => Set(name, 1f, AnimatorControllerParameterType.Trigger);
		public void SetTrigger(int id) => SetTrigger(Name(id));
		public void ResetTrigger(string name) => Set(name, 0f, AnimatorControllerParameterType.Trigger);
		public void SetLayerWeight(int layerIndex, float weight) => L(layerIndex).weight = weight;
		public float GetLayerWeight(int layerIndex) => L(layerIndex).weight;

		public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
		public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
		public void Play(string stateName, int layer, float normalizedTime)
		{
			Layer l = L(layer < 0 ? 0 : layer);
			if (l.state != stateName) { l.state = stateName; l.clip = null; l.time = 0f; }
			if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime;
		}
		public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName, -1, float.NegativeInfinity);
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer, float.NegativeInfinity);
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName, layer, normalizedTimeOffset);
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime) => Play(stateName, layer, normalizedTimeOffset);
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1) => Play(stateName, layer, float.NegativeInfinity);

		// advances every layer's state by deltaTime (a state lasts one second here)
		public void Update(float deltaTime) { foreach (var l in m_Layers) l.time += deltaTime * speed; }
		public void Rebind() { foreach (var l in m_Layers) { l.state = "Default"; l.time = 0f; l.clip = null; } }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = L(layerIndex);
			return new AnimatorStateInfo { m_Hash = StringToHash(l.state), m_Time = l.time, m_Length = 1f };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => default;
		public bool IsInTransition(int layerIndex) => false;
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			Layer l = L(layerIndex);
			if (l.clip == null) l.clip = new AnimationClip { name = l.state };
			return new[] { new AnimatorClipInfo { m_Clip = l.clip } };
		}
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
	}
}
