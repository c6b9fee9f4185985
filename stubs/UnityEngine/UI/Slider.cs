// Stand-in for UnityEngine.UI.Slider: a value kept within [minValue, maxValue].
// No dragging or drawing.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		private float m_MinValue;
		private float m_MaxValue = 1f;
		private float m_Value;

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; this.value = m_Value; }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; this.value = m_Value; }
		}

		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
		}

		// The value's place between minValue (0) and maxValue (1).
		public float normalizedValue
		{
			get
			{
				if (Mathf.Approximately(m_MinValue, m_MaxValue))
				{
					return 0f;
				}
				return Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value);
			}
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
	}
}
