/*
 * Power cable building component type; it adds no data to ItemBuildComponent.
 */
using System;

[Serializable]
public class ItemBuildComponentPowerCable : ItemBuildComponent
{
}
