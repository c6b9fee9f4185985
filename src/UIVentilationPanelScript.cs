/*
 * Checks for a current ventilation component and returns; nothing else happens in either case.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIVentilationPanelScript : MonoBehaviour
{
	public void ReInit()
	{
		if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentVentilation == null)
		{
			return;
		}
	}
}
