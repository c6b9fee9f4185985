// Stand-in for TMPro.TextMeshPro: a TMP_Text placed in the 3D world.
// Adds nothing to TMP_Text; draws nothing.
namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
	}
}
