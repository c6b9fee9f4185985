/// <summary>
/// Carries timestamped corpse and eater identities plus four full-value integers: corpse, eat,
/// explosion and acid.
/// </summary>
public struct NTS_SECorpseControllerUpdate
{
	public long TimeStamp;

	public int NTIdentityIDObjectCorpse;

	public int NTIdentityIDObjectEat;

	public int FullCorpseValue;

	public int FullValueByEat;

	public int FullValueByExplosion;

	public int FullValueByAcid;
}
