/*
 * Empty base that gives the NPC and animal effect records a shared type.
 */
using System;

[Serializable]
public class SaveCreatureEffectController
{
}
