// Stand-in for UnityEngine.UI.MaskableGraphic: a Graphic that masks may clip.
// No clipping is computed.
namespace UnityEngine.UI
{
	public class MaskableGraphic : Graphic
	{
	}
}
