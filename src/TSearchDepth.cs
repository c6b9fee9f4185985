/*
 * Counts levels while stepping through an index-ordered list: when index i is the last of the
 * current level, depth rises and count, the list's size at that moment, marks where the next level
 * ends.
 */
using UnityEngine;

public struct TSearchDepth
{
    public int CurrentDepth;
    public int NextDepth;

    public TSearchDepth(int nextDepth)
    {
        CurrentDepth = 0;
        NextDepth = nextDepth;
    }

    public bool IsValid(int maxDepth)
    {
        return CurrentDepth < maxDepth;
    }

    public void Iterate(int i, int count)
    {
        if (i + 1 == NextDepth)
        {
            CurrentDepth++;

            NextDepth = count;
        }
    }
}
