// Stand-in for TMPro.TMP_Text: keeps its text and text settings for the game to read back.
// No font rendering, word wrapping, auto sizing or overflow is computed.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : MaskableGraphic
	{
		[SerializeField] private string m_text = "";

		public FontStyles fontStyle;
		public float fontSize;
		public bool enableWordWrapping = true;
		public TextAlignmentOptions alignment;
		public bool enableAutoSizing;
		public TextOverflowModes overflowMode;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}

		public void SetText(string sourceText)
		{
			text = sourceText;
		}
	}
}
