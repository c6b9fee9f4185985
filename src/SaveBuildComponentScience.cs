/*
 * Serializable science record adding no fields to SaveBuildComponentConsumer.
 */
using System;

[Serializable]
public class SaveBuildComponentScience : SaveBuildComponentConsumer
{
}
