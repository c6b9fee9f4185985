/*
 * Collects per-object effect records for an event, each holding the affected object, its item, its
 * owner and a list of effect types, and turns them into display text. AddEntry overloads build
 * records from build components, creatures, terrain plants and trees. Save and Load convert the
 * records to and from IDs. CreateMsgsCombinedItem groups one owner's records by item into counted
 * lines, and CreateMsg formats a single record with its effect names.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIEventEffectInfos
{
    public List<AIEventEffectInfo> Infos = new List<AIEventEffectInfo>();

    /// <summary>
    /// Scratch lists cleared on each call; CreateMsgsCombinedItem returns the same msgs instance
    /// every time, so the next call overwrites earlier results.
    /// </summary>
    private List<Item> itemsFound = new List<Item>();
    private List<string> msgs = new List<string>();

    public AIEventEffectInfos() { }

    public void Load(SaveAIEventEffectInfos save)
    {
        for (int i = 0; i < save.AIEventBCEffectInfos.Count; i++)
        {
            AIEventEffectInfo info = new AIEventEffectInfo();
            info.Load(save.AIEventBCEffectInfos[i]);

            this.Infos.Add(info);
        }
    }

    public SaveAIEventEffectInfos Save()
    {
        SaveAIEventEffectInfos save = new SaveAIEventEffectInfos();

        for (int i = 0; i < this.Infos.Count; i++)
        {
            save.AIEventBCEffectInfos.Add(this.Infos[i].Save());
        }

        return save;
    }

    /// <summary>
    /// With isNull true, the item and owner are kept but the object reference is dropped.
    /// buildComponent must be non-null even then, because its item and owner are still read.
    /// </summary>
    public void AddEntry(BuildComponent buildComponent, bool isNull, params AIEventEffectInfo.TYPE[] types)
    {
        Infos.Add(new AIEventEffectInfo()
        {
            ReferencedObject = isNull ? null : buildComponent,
            Item = buildComponent.ItemBuildComponent,
            OwnerID = buildComponent.NTIdentity.OwnerID,
            Types = new List<AIEventEffectInfo.TYPE>(types)
        });
    }

    public void AddEntry(Creature creature, params AIEventEffectInfo.TYPE[] types)
    {
        // Null creatures are skipped without adding a record.
        if (creature == null)
        {
            return;
        }

        Infos.Add(new AIEventEffectInfo()
        {
            ReferencedObject = creature,
            Item = creature.ItemCreature,
            OwnerID = creature.NTIdentity.OwnerID,
            Types = new List<AIEventEffectInfo.TYPE>(types)
        });
    }

    /// <summary>
    /// Terrain objects take the owner from the caller instead of from an identity.
    /// </summary>
    public void AddEntry(TerrainPlant tp, int ownerID, params AIEventEffectInfo.TYPE[] types)
    {
        if (tp == null)
        {
            return;
        }

        Infos.Add(new AIEventEffectInfo()
        {
            ReferencedObject = tp,
            Item = tp.ItemTerrainPlant,
            OwnerID = ownerID,
            Types = new List<AIEventEffectInfo.TYPE>(types),
        });
    }

    public void AddEntry(TerrainTree tt, int ownerID, params AIEventEffectInfo.TYPE[] types)
    {
        if (tt == null)
        {
            return;
        }

        Infos.Add(new AIEventEffectInfo()
        {
            ReferencedObject = tt,
            Item = tt.ItemTerrainTree,
            OwnerID = ownerID,
            Types = new List<AIEventEffectInfo.TYPE>(types),
        });
    }

    /// <summary>
    /// Example: for owner 1, records with items A, B and A give "A (x2)" and "B (x1)". Records with
    /// another owner or no item are ignored.
    /// </summary>
    public List<string> CreateMsgsCombinedItem(int ownerID)
    {
        msgs.Clear();
        itemsFound.Clear();

        for (int i = 0; i < Infos.Count; i++)
        {
            // itemsFound makes each item produce one line, at its first record.
            if (Infos[i].OwnerID != ownerID || Infos[i].Item == null || itemsFound.Contains(Infos[i].Item))
            {
                continue;
            }

            int count = 1;
            itemsFound.Add(Infos[i].Item);
            // Counting starts after i because any earlier record with the same item would already
            // have put that item in itemsFound.
            for (int j = i + 1; j < Infos.Count; j++)
            {
                if (Infos[j].OwnerID != ownerID || Infos[j].Item == null)
                {
                    continue;
                }

                if (Infos[i].Item == Infos[j].Item)
                {
                    count++;
                }
            }

            if (Infos[i].Item != null) 
            {
                msgs.Add(Infos[i].Item.PSIItem.Title + " (x" + count + ")");
            }
        }

        return msgs;
    }

    /// <summary>
    /// Static, so it is shared by all instances; the returned list is overwritten by the next call
    /// from any instance.
    /// </summary>
    private static List<BuildComponent> buildComponents = new List<BuildComponent>();
    public List<BuildComponent> TryCreateBuildComponentList()
    {
        buildComponents.Clear();

        foreach(AIEventEffectInfo aiLocationCheckInfo in this.Infos)
        {
            // Records with a null reference, such as those added with isNull, fail the is test and
            // are left out.
            if(aiLocationCheckInfo.ReferencedObject is BuildComponent)
            {
                buildComponents.Add((BuildComponent)aiLocationCheckInfo.ReferencedObject);
            }
        }

        return buildComponents;
    }
}

public struct AIEventEffectInfo
{
    public object ReferencedObject;
    public Item Item;
    public int OwnerID;
    public List<TYPE> Types;

    public void Load(SaveAIEventEffectInfos.SaveAIEventEffectInfo save)
    {
        // Save writes -1 for a null reference and for a null item.
        this.ReferencedObject = NTIdentityManager.GetObjectAs<object>(save.NTObjectID);
        this.Item = ItemDataBase.GetItemByID(save.ItemID);
        // The owner ID is remapped through NTSettings on load, while Save writes it unchanged.
        this.OwnerID = NTSettings.GetLoadMappedOwnerID(save.OwnerID);
        // The list is assigned, not copied, so the record and the save object share one Types
        // list; Save assigns it the same way.
        this.Types = save.Types;
    }

    public SaveAIEventEffectInfos.SaveAIEventEffectInfo Save()
    {
        return new SaveAIEventEffectInfos.SaveAIEventEffectInfo()
        {
            NTObjectID = this.ReferencedObject == null ? -1 : NTIdentityManager.GetIDOfObject(this.ReferencedObject),
            ItemID = this.Item == null ? -1 : this.Item.PSIItem.ID,
            OwnerID = this.OwnerID,
            Types = this.Types,
        };
    }

    /// <summary>
    /// Example: Types [DAMAGED, DESTROYED] give "Title (damaged, destroyed)" with localized effect
    /// names. One type gives "Title (x)", and no types give the title alone.
    /// </summary>
    public static string CreateMsg(AIEventEffectInfo a)
    {
        string msg = GetTitle(a);

        if (a.Types.Count == 0)
        {
            return msg;
        }

        if (a.Types.Count == 1)
        {
            return msg + " (" + GetTitleOfEffect(a.Types[0]) + ")";
        }

        msg += " (";
        for (int i = 0; i < a.Types.Count; i++)
        {
            msg += GetTitleOfEffect(a.Types[i]);
            // Closes after the last type and separates the others with commas.
            msg += i == a.Types.Count - 1 ? ")" : ", ";
        }

        return msg;
    }

    private static string GetTitle(AIEventEffectInfo a)
    {
        // NPCs show their full name; everything else uses the item title, which needs Item to be
        // set.
        if (a.ReferencedObject is Npc)
        {
            return ((Npc)a.ReferencedObject).CreatureControlInfo.GetFullName();
        }

        return a.Item.PSIItem.Title;
    }

    private static string GetTitleOfEffect(AIEventEffectInfo.TYPE type)
    {
        if (type == TYPE.START)
        {
            return LanguageManager.GetEntry("aievent_infopanel_components_effect_start");
        }

        if (type == TYPE.DAMAGED)
        {
            return LanguageManager.GetEntry("aievent_infopanel_components_effect_damaged");
        }

        if (type == TYPE.DESTROYED)
        {
            return LanguageManager.GetEntry("aievent_infopanel_components_effect_destroyed");
        }

        if (type == TYPE.EXPLODED)
        {
            return LanguageManager.GetEntry("aievent_infopanel_components_effect_exploded");
        }

        if (type == TYPE.LOADED)
        {
            return LanguageManager.GetEntry("aievent_infopanel_components_effect_charged");
        }

        // Returned for NULL and for any type not handled above.
        return "unknown";
    }

    public enum TYPE
    {
        NULL,
        DAMAGED,
        DESTROYED,
        EXPLODED,
        LOADED,
        START,
    }
}
