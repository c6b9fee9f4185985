/*
 * Serializable intermediate base for consumer pre-build records, adding no fields.
 */
using System;

[Serializable]
public class SaveBuildComponentPreConsumer : SaveBuildComponentPre
{
}
