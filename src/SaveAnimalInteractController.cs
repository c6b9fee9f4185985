/*
 * Saves animal interaction state, adding no fields to those inherited from
 * SaveCreatureInteractController.
 */
using System;

[Serializable]
public class SaveAnimalInteractController : SaveCreatureInteractController
{
}
