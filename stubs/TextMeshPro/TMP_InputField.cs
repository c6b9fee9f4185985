// Stand-in for TMPro.TMP_InputField: keeps the typed text (shown in its textComponent) and focus.
// No keyboard input is read headless; callers set text themselves. Not Unity's: EndFocus, the host's mouse click
// elsewhere, which ends the focused field's focus as Unity's EventSystem deselects it.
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

		static TMP_InputField s_Focused;

		public void ActivateInputField()
		{
			isFocused = true;
			s_Focused = this;
		}

		public static void EndFocus()
		{
			if (s_Focused != null) { s_Focused.isFocused = false; }
		}

		public void DeactivateInputField()
		{
			isFocused = false;
		}
	}
}
