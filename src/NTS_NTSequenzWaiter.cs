/// <summary>
/// Pairs an integer WaitIndex with a byte Type, both public.
/// </summary>
public struct NTS_NTSequenzWaiter
{
	public int WaitIndex;

	public byte Type;
}
