/// <summary>
/// Carries a timestamped byte Type, SEIDMortal, a byte KillType and an IsInBed flag.
/// </summary>
public struct NTS_CreatureStatusState
{
	public long TimeStamp;

	public byte Type;

	public int SEIDMortal;

	public byte KillType;

	public bool IsInBed;
}
