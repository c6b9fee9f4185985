/*
 * Collects animals within an optional radius of a point and returns them sorted nearest first. The
 * result is one shared static list that the next call clears, so a caller must copy it to keep it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class TSortedList
{
    public static List<TSortedDistanceMember> TSortedDistanceList = new List<TSortedDistanceMember>(1024);

    public static List<TSortedDistanceMember> GetDistanceSortedListOfAnimals(List<Animal> animalsToSort, Vector3 startPosition, float maxDistance = -1f)
    {
        TSortedDistanceList.Clear();

        // Squared distances avoid square roots; a negative maxDistance means no limit, and the
        // strict < below excludes animals exactly at the limit.
        float maxDistanceSqr = maxDistance < 0f ? float.MaxValue : maxDistance * maxDistance;

        foreach (var animal in animalsToSort)
        {
            float distance = (startPosition - animal.transform.position).sqrMagnitude;

            if (distance < maxDistanceSqr)
            {
                TSortedDistanceList.Add(new TSortedDistanceMember()
                {
                    Object = animal,
                    SqrDistance = distance
                });
            }
        }

        TSortedDistanceList.Sort((x, y) => x.SqrDistance.CompareTo(y.SqrDistance));

        return TSortedDistanceList;
    }
}
