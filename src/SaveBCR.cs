/*
 * Saves BCR state: current health, repair progress, an invalid-repair timer and nested saves, all
 * created up front so none is null. IsResetHealthOnLoad2 starts true.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveBCR
{
    public float CurrentHealth;
    public SaveNTProgressController NTProgressControllerRepair = new SaveNTProgressController();
    public SaveNTTimerExpire NTTimerExpireRepairInvalid = new SaveNTTimerExpire();
    public SaveBCIB SaveBCIB = new SaveBCIB();
    public SaveBCRAIPlayerDamageInfo BCRAIPlayerDamageInfo = new SaveBCRAIPlayerDamageInfo();
    public bool IsResetHealthOnLoad2 = true;
}
