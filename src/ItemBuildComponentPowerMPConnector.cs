/*
 * Power connector building component type; it adds no data to ItemBuildComponent.
 */
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentPowerMPConnector : ItemBuildComponent
{

}
