/*
 * Serializable pre-build pump jack record inheriting only the deep-drilling block field.
 */
using System;

[Serializable]
public class SaveBuildComponentPrePumpJack : SaveBuildComponentPreDeepDrilling
{
}
