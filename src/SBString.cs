using System;
using System.Text;

/// <summary>
/// Serializable string. 
/// Because we cannot serialize a normal string
/// </summary>
[Serializable]
public class SBString
{
    /// <summary>
    /// determins if class has ben initiated with string dat
    /// </summary>
    public bool IsInit = false;

    /// <summary>
    /// The bytes
    /// </summary>
    public byte[] bytes = new byte[0];

    /// <summary>
    /// convert string to class
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns></returns>
    public static SBString Save(string data)
    {
        // Null and empty both give an uninitialised instance, so Load returns the alternative
        // string for them rather than an empty string.
        if (string.IsNullOrEmpty(data))
            return new SBString();
        else
            return new SBString()
            {
                IsInit = true,
                bytes = Encoding.Unicode.GetBytes(data)
            };
    }

    /// <summary>
    /// convert class to string
    /// </summary>
    /// <param name="sb">The sb.</param>
    /// <param name="alternativeString">The alternative string.</param>
    /// <returns></returns>
    public static string Load(SBString sb, string alternativeString)
    {
        // An instance that was never set, or was saved from an empty string, falls back to the
        // caller's alternative; sb itself must not be null.
        if (!sb.IsInit)
            return alternativeString;
        // Decodes as UTF-16 little-endian, the same encoding Save used, so "AB" round-trips
        // through four bytes.
        return Encoding.Unicode.GetString(sb.bytes);
    }
}
