/*
 * A power cable panel whose ReInit has an empty body.
 */
using UnityEngine;

public class UIBCPowerCableMPPanelScript : MonoBehaviour
{
	public void ReInit()
	{
	}
}
