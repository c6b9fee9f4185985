/*
 * Pairs a minimum and a maximum PSIExplosion with a list of trigger entries; the two explosions
 * have no initialiser.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PSIExplosionDynamic
{
   public PSIExplosion PSIExplosionMin;
   public PSIExplosion PSIExplosionMax;
   public List<PSIExplosionDynamicInfo> PSIExplosionDynamicInfos = new List<PSIExplosionDynamicInfo>();
}
