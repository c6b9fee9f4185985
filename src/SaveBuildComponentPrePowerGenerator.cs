/*
 * Serializable pre-build power generator record adding no fields to the consumer base.
 */
using System;

[Serializable]
public class SaveBuildComponentPrePowerGenerator : SaveBuildComponentPreConsumer
{
}
