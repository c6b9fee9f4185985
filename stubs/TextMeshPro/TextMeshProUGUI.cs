// Stand-in for TMPro.TextMeshProUGUI: a TMP_Text on a UI canvas.
// Adds nothing to TMP_Text; draws nothing.
namespace TMPro
{
	public class TextMeshProUGUI : TMP_Text
	{
	}
}
