/*
 * Empty component with no behaviour in its Start or Update.
 */
using UnityEngine;

public class UIIconItemHelpPanel : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
