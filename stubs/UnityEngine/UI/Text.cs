// Stand-in for UnityEngine.UI.Text: keeps its text.
// No font rendering or layout.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}
}
