/*
 * Serializable data for breakdown events tied to a tech key. The key defaults to "start", and the
 * list of per-type probability entries starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIPlayerMentalBreakDownInfoKS
{
	public string KeyInfo = "default";

	public AIPlayerMentalBreakDownInfoKS ()
	{
	}
}

[System.Serializable]
public class AIPlayerMentalBreakDownInfo
{
	public string AITechKey = "start";
	public List<AIPlayerMentalBreakDownProbability> AIPlayerMentalBreakDownProbabilitys = new List<AIPlayerMentalBreakDownProbability> ();

	public AIPlayerMentalBreakDownInfo ()
	{
	}

	[System.Serializable]
	public class AIPlayerMentalBreakDownProbability
	{
		public AIControllerNpcBreakDown.TYPE Type;
		public float AIEventTime;

		/// <summary>
		/// A new entry starts with Probability, ProbabilityDMU and ProbabilityDMD all set to 1.
		/// </summary>
		public float Probability = 1;
		public float ProbabilityDMU = 1;
		public float ProbabilityDMD = 1;

		public AIPlayerMentalBreakDownProbability ()
		{
		}
	}
}
