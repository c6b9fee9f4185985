/*
 * Counts calls to Passed; from the call that reaches maxIter onward it logs an error and returns
 * true, so with maxIter 3 the third call is the first to return true.
 */
using UnityEngine;

public struct TIterLock
{
    public int iter;
    public int maxIter;

    public TIterLock(int maxIter)
    {
        this.iter = 0;
        this.maxIter = maxIter;
    }

    public bool Passed()
    {
        iter++;

        if (iter >= maxIter)
        {
            Log.Writeln(Log.ERROR, "TIterLock passed at: " + iter);
            return true;
        }

        return false;
    }
}
