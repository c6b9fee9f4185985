using System;

/// <summary>
/// Has no fields yet, but it is still created and saved with each animal record.
/// </summary>
[Serializable]
public class SaveAnimalColorSetInitInfo
{
}
