/*
 * Serializable reactor consumer state that gathers console wants, connector IDs, and the fuel rod,
 * core, state and alarm records, plus a sync cooldown timer, all created on construction.
 */
using System;

[Serializable]
public class SaveBuildComponentReactorComponent : SaveBuildComponentConsumer
{
	public bool wasOverAlarmLimit;

	public SaveWantInt WantIntConsoleGeneration = new SaveWantInt();

	public SaveWantBool WantBoolConsoleCooling = new SaveWantBool();

	public SaveWantBool WantBoolConsoleAlarm = new SaveWantBool();

	/// <summary>
	/// Three int links to the reactor, cooling and console components, held in
	/// SaveReactorComponentConnector.
	/// </summary>
	public SaveReactorComponentConnector SaveReactorComponentConnector = new SaveReactorComponentConnector();

	public SaveBCMFuelRodController SaveBCMFuelRodController = new SaveBCMFuelRodController();

	public SaveReactorCore SaveReactorCore = new SaveReactorCore();

	public SaveReactorStateController SaveReactorStateController = new SaveReactorStateController();

	public SaveReactorAlarmController SaveReactorAlarmController = new SaveReactorAlarmController();

	public SaveNTTimerCoolDown ntTimerSyncUpdate = new SaveNTTimerCoolDown();
}
