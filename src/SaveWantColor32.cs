using System;

/// <summary>
/// Has no fields, so it saves as an empty object.
/// </summary>
[Serializable]
public class SaveWantColor32
{
}
