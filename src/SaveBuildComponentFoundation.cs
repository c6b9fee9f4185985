/*
 * Saves a foundation with one flag beyond the shared base.
 */
using System;

[Serializable]
public class SaveBuildComponentFoundation : SaveBuildComponent
{
    public bool IsFoundation;
}
