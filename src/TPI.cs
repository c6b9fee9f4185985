/*
 * Weighted random choice. Random gives every item's weight P to the shared TChance helper, returns
 * its pick, and clears the helper before and after. RandomBool returns B when
 * TRandom.GetRandomCheck01(P) passes, and its negation otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;

public class TPI
{
    public float P = 1f;

    public static T Random<T>(List<T> ts) where T: TPI
    {
        TChance.Clear();
        foreach(T t in ts)
        {
            TChance.AddTProbability(t,t.P);
        }
        T tr = (T)TChance.GetWithProbability();
        TChance.Clear();
        return tr;
    }

    public static bool RandomBool(TPI_Bool t)
    {
        bool rc = TRandom.GetRandomCheck01(t.P);
        return rc ? t.B : ! t.B;
    }
}

public class TPI_Int : TPI
{
    public int V;

}

public class TPI_Color : TPI
{
    public Color C;
}

public class TPI_Float : TPI
{
    public float F;
}

public class TPI_Bool : TPI
{
    public bool B;
}
