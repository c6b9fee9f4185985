/*
 * Serializable game over event that adds no fields to the base event.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIEventGameOver : SaveAIEvent
{
}
