// Stand-in for Unity's LayerMask: a bit mask over the 32 layers; layer names beyond Unity's built-in ones
// get the next free user layer (8..31) the first time they are asked for, as no project settings exist.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		int m_Mask;
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5,
		};
		static int s_NextUser = 8;

		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			lock (s_Layers)
			{
				if (s_Layers.TryGetValue(layerName, out int l)) return l;
				if (s_NextUser > 31) return -1;
				s_Layers[layerName] = s_NextUser;
				return s_NextUser++;
			}
		}
	}
}
