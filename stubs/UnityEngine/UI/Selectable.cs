// Stand-in for UnityEngine.UI.Selectable: the base of the UI controls; keeps interactable and navigation.
// No keyboard/controller navigation and no transition visuals.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
	}
}
