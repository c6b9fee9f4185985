using UnityEngine;
using UnityEngine.Networking;
using TF_PhysicsWheel;

/// <summary>
/// Build component with no behaviour beyond the base class.
/// </summary>
public class BuildComponentNull : BuildComponent
{
	public BuildComponentNull()
	{
		
	}
}
