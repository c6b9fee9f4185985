/// <summary>
/// Pairs an untyped object reference with a squared distance value.
/// </summary>
public struct TSortedDistanceMember
{
	public object Object;

	public float SqrDistance;
}
