/*
 * Collects creatures and their job selection infos in two parallel lists that share an index, and
 * keeps a running count of the entries whose info is not invalid.
 */
using System;
using System.Collections.Generic;

public class JobSelectInfoSquad
{
    public List<Creature> Creatures = new List<Creature>();
    public List<JobSelectInfo> JobSelectInfos = new List<JobSelectInfo>();

    public int Index;
    public JobSelectInfo JobSelectInfoMain;
    public int CountValid;

    public void AddJobSelectInfo(Creature creature, JobSelectInfo jobSelectInfo)
    {
        this.Creatures.Add(creature);
        this.JobSelectInfos.Add(jobSelectInfo);
        // Validity is checked only when an entry is added, so an info whose state changes later is
        // not recounted.
        if (!jobSelectInfo.IsInvalid())
        {
            this.CountValid++;
        }
    }

    public bool IsNull()
    {
        return this.JobSelectInfos.Count == 0;
    }

    public bool IsAnyJobValid()
    {
        return (this.GetValidJobs() != 0);
    }

    public int GetValidJobs()
    {
        return this.CountValid;
    }

    public int GetAllJobs()
    {
        return this.JobSelectInfos.Count;
    }
}
