/*
 * Saves a battlement with no fields beyond the shared build component base.
 */
using System;

[Serializable]
public class SaveBuildComponentBattlement : SaveBuildComponent
{

}
