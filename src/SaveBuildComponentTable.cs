/*
 * Serializable table record adding no fields to SaveBuildComponent.
 */
using System;

[Serializable]
public class SaveBuildComponentTable : SaveBuildComponent
{
}
