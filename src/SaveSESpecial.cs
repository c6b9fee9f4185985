/*
 * Special SE that adds no fields to SaveSEBase.
 */
using System;

[Serializable]
public class SaveSESpecial : SaveSEBase
{
}
