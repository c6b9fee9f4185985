// Stand-in for TMPro.TMP_SubMeshUI: the child object that draws a UI text's extra glyph meshes.
// Draws nothing; never created by the text stand-in, so only found where a scene placed one.
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_SubMeshUI : MaskableGraphic
	{
	}
}
