/*
 * Holds three Vector2 timing pairs that only the constructor fills, for example TimeEvolveNext as
 * (10, 60).
 */
using UnityEngine;

public partial class AIEvolveInfo
{
	public Vector2 TimeEvolveNext;
	public Vector2 TimeEvolveCheck;
	public Vector2 TimeEvolveAfterAttack;

	public AIEvolveInfo ()
	{
		TimeEvolveNext = new Vector2 (10, 60);
		TimeEvolveCheck = new Vector2 (5, 10);
		TimeEvolveAfterAttack = new Vector2 (60, 120);
	}

}
