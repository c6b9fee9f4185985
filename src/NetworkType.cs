/// <summary>
/// Direction of a network state update; the top work panel sends its value as the update's type and key.
/// </summary>
public enum NetworkType
{
    CLIENT_TO_SERVER
}
