/*
 * Serializable links from a reactor part to three other components, stored as ints.
 */
using System;

[Serializable]
public class SaveReactorComponentConnector
{
	public int BuildComponentReactor;

	public int BuildComponentCooling;

	public int BuildComponentConsole;
}
