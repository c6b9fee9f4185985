/*
 * Power switch building component type; it adds no data to ItemBuildComponent.
 */
using System;

[Serializable]
public class ItemBuildComponentPowerSwitch : ItemBuildComponent
{
}
