/*
 * Holds one flag, IsStateToSwitch, with no other logic.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BCMSwitchStateController
{
    public bool IsStateToSwitch;

    public BCMSwitchStateController()
    {
    }
}
