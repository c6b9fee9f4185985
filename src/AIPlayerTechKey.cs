/*
 * Holds a key, an add index and tech IDs; CURRENTINDEX is one static int shared by all instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIPlayerTechKey
{
	public string Key;
	public int AddIndex;
	public List<int> TechIDs = new List<int> ();

	public static int CURRENTINDEX = 0;

	public AIPlayerTechKey ()
	{
	}
}
