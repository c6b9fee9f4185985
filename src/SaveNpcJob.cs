/*
 * Base for saved NPC jobs, adding no fields to SaveJobBase.
 */
using System;

[Serializable]
public class SaveNpcJob : SaveJobBase
{
}
