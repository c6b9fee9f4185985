/*
 * Keeps one entry per remembered NPC, keyed by the NPC's NTIdentity ID, with flags for whether its
 * name and colony are remembered, and converts the set to and from its save form.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcRememberController
{
    public class NpcRemberInfo
    {
        public int ID;
        public bool IsRememberName;
        public bool IsRememberColony;
        /// <summary>
        /// New entries start out remembered, both here and in TryAddEntry.
        /// </summary>
        public bool IsRemember = true;
    }

    public Dictionary<int, NpcRemberInfo> NpcRememberInfos = new Dictionary<int, NpcRemberInfo>();

    public void Load(SaveNpcRememberController save)
    {
        foreach (SaveNpcRememberController.SaveNpcRememberInfo saveInfo in save.SaveNpcRememberInfos)
        {
            NpcRemberInfo info = new NpcRemberInfo();
            info.ID = saveInfo.ID;
            info.IsRemember = saveInfo.IsRemember;
            info.IsRememberName = saveInfo.IsRememberName;
            info.IsRememberColony = saveInfo.IsRememberColony;

            // Entries are added to whatever the dictionary already holds; a duplicate ID, whether
            // in the save or already present, makes Add throw.
            NpcRememberInfos.Add(info.ID, info);
        }
    }

    public SaveNpcRememberController Save()
    {
        SaveNpcRememberController save = new SaveNpcRememberController();

        foreach (KeyValuePair<int, NpcRemberInfo> pair in NpcRememberInfos)
        {
            save.SaveNpcRememberInfos.Add(new SaveNpcRememberController.SaveNpcRememberInfo() {
                ID = pair.Value.ID,
                IsRemember = pair.Value.IsRemember,
                IsRememberName = pair.Value.IsRememberName,
                IsRememberColony = pair.Value.IsRememberColony});
        }

        return save;
    }

    public NpcRemberInfo TryAddEntry(Npc npc)
    {
        // Returns the existing entry unchanged, so repeated calls never reset its flags.
        if (NpcRememberInfos.ContainsKey(npc.NTIdentity.ID))
            return NpcRememberInfos[npc.NTIdentity.ID];

        NpcRemberInfo info = new NpcRemberInfo();
        info.ID = npc.NTIdentity.ID;
        info.IsRemember = true;

        NpcRememberInfos.Add(info.ID, info);
        return info;
    }

    public NpcRemberInfo TryGetEntry(Npc npc)
    {
        // Returns null rather than creating an entry, so lookups never add NPCs.
        if (NpcRememberInfos.ContainsKey(npc.NTIdentity.ID))
            return NpcRememberInfos[npc.NTIdentity.ID];

        return null;
    }

}
