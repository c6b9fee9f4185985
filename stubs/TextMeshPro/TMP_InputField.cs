// Stand-in for TMPro.TMP_InputField: keeps the typed text (shown in its textComponent) and focus.
// No keyboard input is read headless; callers set text themselves.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		[SerializeField] private string m_Text = "";

		public TMP_Text textComponent;
		public Graphic placeholder;

		public bool isFocused { get; private set; }

		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? "";
				if (textComponent != null)
				{
					textComponent.text = m_Text;
				}
			}
		}

		public void ActivateInputField()
		{
			isFocused = true;
		}

		public void DeactivateInputField()
		{
			isFocused = false;
		}
	}
}
