/// <summary>
/// Wraps a lookup key string, which is "-" until it is assigned.
/// </summary>
public class AINpcGroupSpawnInfoKS
{
	public string KeyInfo = "-";
}
