/*
 * Adds no fields, so an animal's status saves exactly what SaveCreatureStatusController holds.
 */
using System;

[Serializable]
public class SaveAnimalStatusController : SaveCreatureStatusController
{
}
