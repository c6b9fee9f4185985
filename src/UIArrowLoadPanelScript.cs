/*
 * Exposes the fill image of an arrow loading indicator to other scripts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIArrowLoadPanelScript : MonoBehaviour
{
	[SerializeField] public Image ImageFill = null;
}
