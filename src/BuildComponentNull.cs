/*
 * A build component type that adds no behaviour to BuildComponent.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BuildComponentNull : BuildComponent
{
	public BuildComponentNull()
	{
		
	}
}
