public partial struct NTS_CreatureJobBreakUpAndPathInit
{
	/// <summary>
	/// Break-up job inits sent together in one payload.
	/// </summary>
	public NTS_CreatureJobBreakUpInit[] NTS_CreatureJobBreakUpInits;
	/// <summary>
	/// Npc job inits sent under the path-reset list.
	/// </summary>
	public NTS_CreatureJobNpcInit[] NTS_CreatureJobPathReset;
}
