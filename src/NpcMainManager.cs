/*
 * Holds the static state of the new-game setup screen: the starting colonists, pets, start items
 * and science fields, plus a table of start data per owner ID. Random rolls or saved data fill
 * NpcMainMenuInitInfos and PetMainMenuInitInfos. After an edit, most methods recompute the skill
 * or item totals checked against scenario limits, re-render the passport portrait through the
 * shared PassPortImageCamera model, and refresh the new-game UI panels. Scenario choices set the
 * counts, limits and item list, and the GetNTS_ methods convert the chosen colonists, pets and
 * items into their NTS_ forms. Many methods index the lists directly, so entries must exist first,
 * as ReInitNewWorld creates them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NpcMainManager
{
    /// <summary>
    /// Upper bound on colonist slots: random creation fills this many entries, loading fills at
    /// most this many, and ChangeCountNpcsStartAndReInit clamps START_NPC_COUNT to it.
    /// </summary>
    public static int MAX_START_NPCS_COUNT = 4;
    /// <summary>
    /// Number of colonists actually used; only the first START_NPC_COUNT entries are validated,
    /// converted by GetNTS_NpcInitInfos and accepted as pet owner indexes.
    /// </summary>
    public static int START_NPC_COUNT = 3;

    /// <summary>
    /// Number of pet slots created by CreateRandomStartPets and upper clamp for START_PET_COUNT.
    /// </summary>
    public static int MAX_START_PETS_COUNT = 3;

    // Squared keep-out radius around client start points, the 10 blocks the terrain creator keeps free.
    public const float CLIENT_MODULATEFIELDS_HIDE_SQR_DISTANCE = 10f * 10f;
    /// <summary>
    /// Number of pet slots actually used; GetNTS_AnimalInitInfos looks only at the first
    /// START_PET_COUNT entries.
    /// </summary>
    public static int START_PET_COUNT = 1;
    /// <summary>
    /// The client start info.
    /// </summary>
    public class ClientStartInfo
    {
        /// <summary>
        /// Per-owner start data; every field is filled by one of the AddXToClientStartInfos
        /// methods, which create the entry on first use.
        /// </summary>
        public Vector2Int StartPosition;
        public List<int> ScienceIDs = new List<int>();
        public List<NpcInitInfo> NpcInitInfos = new List<NpcInitInfo>();
        public List<AnimalInitInfo> AnimalInitInfos = new List<AnimalInitInfo>();
        public List<ItemUnitResource> ItemUnits = new List<ItemUnitResource>();

        //Owner
        public int OwnerID;
    }

    /// <summary>
    /// Colonist slots shown in the new-game menu; indexes match the UI's CurrentNpcIndex.
    /// </summary>
    public static List<NpcMainMenuInitInfo> NpcMainMenuInitInfos = new List<NpcMainMenuInitInfo>();

    /// <summary>
    /// Pet slots shown in the menu; LoadStartPets and LoadStartPet overwrite entries in place, so
    /// these must exist beforehand.
    /// </summary>
    public static List<PetMainMenuInitInfo> PetMainMenuInitInfos = new List<PetMainMenuInitInfo>();
    /// <summary>
    /// Start items being edited; compared slot by slot against the scenario list in
    /// TryUpdateAnimalFeedItem.
    /// </summary>
    public static List<ItemUnitResource> StartItemUnits = new List<ItemUnitResource>();
    public static List<int> StartScienceFields = new List<int>();

    //Start Values
    public static float START_ITEMS_MAX_VALUE = 750.0f;
    /// <summary>
    /// Skill budget per colonist, 40 by default, replaced by the scenario's MaxSkillLevel in
    /// ReInitStartColonists.
    /// </summary>
    public static int START_COLONIST_MAX_SKILL_LEVELS = DEFAULT_COLONIST_MAX_SKILL_LEVELS;

    public const int DEFAULT_COLONIST_MAX_SKILL_LEVELS = 40;

    /// <summary>
    /// Sum of ValueNewGame times count over StartItemUnits, kept current by RecheckItemValues.
    /// </summary>
    public static float START_ITEMS_CURRENT_VALUE = 0.0f;
    /// <summary>
    /// Pool that RandomizePetMainMenuInitInfo draws pet item IDs from, each entry with equal
    /// chance.
    /// </summary>
    public static List<int> ALLOWED_PET_IDS = new List<int>
        {
            25,
            26,
            27,
            28,//Loader
            23,
            45,
            55,
            56,
        };

    //Server
    public static Dictionary<int, ClientStartInfo> ClientStartInfos = new Dictionary<int, ClientStartInfo>();

    /// <summary>
    /// Empty; all state is set up by the field initializers and by ReInitNewWorld.
    /// </summary>
    public static void Init()
    {
    }

    /// <summary>
    /// Servers the add start position to client start infos.
    /// </summary>
    /// <param name="startPosition">Start position.</param>
    /// <param name="ownerID">Owner I.</param>
    public static void AddStartPositionToClientStartInfos(Vector2 startPosition, int ownerID)
    {
        // Each Add method creates the owner's entry on first use, so they can be called in any
        // order for a new owner.
        if (!ClientStartInfos.ContainsKey(ownerID))
        {
            ClientStartInfos.Add(ownerID, new ClientStartInfo() { OwnerID = ownerID });
        }
        // The casts truncate toward zero, so (3.7, -2.9) becomes (3, -2).
        ClientStartInfos[ownerID].StartPosition = new Vector2Int((int)startPosition.x, (int)startPosition.y);
    }

    /// <summary>
    /// Adds the npc infos to client start infos.
    /// </summary>
    /// <param name="scienceFieldID">Science field I.</param>
    /// <param name="ownerID">Owner I.</param>
    public static void AddNpcInfosToClientStartInfos(int scienceFieldID, int ownerID)
    {
        if (!ClientStartInfos.ContainsKey(ownerID))
        {
            ClientStartInfos.Add(ownerID, new ClientStartInfo() { OwnerID = ownerID });
        }
        // Duplicates are not filtered; adding the same science ID twice stores it twice.
        ClientStartInfos[ownerID].ScienceIDs.Add(scienceFieldID);
    }
    /// <summary>
    /// Adds the npc infos to client start infos.
    /// </summary>
    /// <param name="npcInitInfo">Npc init info.</param>
    /// <param name="ownerID">Owner I.</param>
    public static void AddNpcInfosToClientStartInfos(NpcInitInfo npcInitInfo, int ownerID)
    {
        if (!ClientStartInfos.ContainsKey(ownerID))
        {
            ClientStartInfos.Add(ownerID, new ClientStartInfo() { OwnerID = ownerID });
        }
        ClientStartInfos[ownerID].NpcInitInfos.Add(npcInitInfo);
    }

    /// <summary>
    /// Adds the npc infos to client start infos.
    /// </summary>
    /// <param name="animalInitInfo">Animal init info.</param>
    /// <param name="ownerID">Owner I.</param>
    public static void AddNpcInfosToClientStartInfos(AnimalInitInfo animalInitInfo, int ownerID)
    {
        if (!ClientStartInfos.ContainsKey(ownerID))
        {
            ClientStartInfos.Add(ownerID, new ClientStartInfo() { OwnerID = ownerID });
        }
        ClientStartInfos[ownerID].AnimalInitInfos.Add(animalInitInfo);
    }

    /// <summary>
    /// Adds the item infos to client start infos.
    /// </summary>
    /// <param name="itemUnit">Item unit.</param>
    /// <param name="ownerID">Owner I.</param>
    public static void AddItemInfosToClientStartInfos(ItemUnitResource itemUnit, int ownerID)
    {
        if (!ClientStartInfos.ContainsKey(ownerID))
        {
            ClientStartInfos.Add(ownerID, new ClientStartInfo() { OwnerID = ownerID });
        }
        ClientStartInfos[ownerID].ItemUnits.Add(itemUnit);
    }

    /// <summary>
    /// Destroies all.
    /// </summary>
    public static void DestroyAll()
    {
        // Clears only the per-owner table; the menu lists are cleared by the methods that rebuild
        // them.
        ClientStartInfos.Clear();
    }

    /// <summary>
    /// Retrieves the player start position from ClientsStartInfos.
    /// </summary>
    /// <returns>The player start position.</returns>
    public static Vector2Int GetMainPlayerStartPosition()
    {
        // Throws KeyNotFoundException if no start data was added for NTSettings.MAIN_OWNER_ID.
        return ClientStartInfos[NTSettings.MAIN_OWNER_ID].StartPosition;
    }

    public static void ReInitNewWorld()
    {
        // Order matters: the table is emptied, colonists and pets are generated, and only then is
        // the menu rebuilt, because ReInitMenu reads the new lists.
        DestroyAll();
        CreateRandomStartNpcs();
        CreateRandomStartPets();
        ReInitMenu();
    }

    private static void CreateRandomStartNpcs()
    {
        // The global Random state is saved and reseeded from the clock, so each new world gets
        // different colonists, then restored so other random sequences continue as before.
        UnityEngine.Random.State rs = UnityEngine.Random.state;
        // Ticks is a long; the cast keeps only the low 32 bits, which still changes on every call.
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);

        NpcMainMenuInitInfos.Clear();
        // Always fills all MAX_START_NPCS_COUNT slots, even when fewer are used, so raising
        // START_NPC_COUNT later finds ready entries.
        for (int i = 0; i < MAX_START_NPCS_COUNT; i++)
        {
            NpcMainMenuInitInfo mit = new NpcMainMenuInitInfo();
            RandomizeNpcMainMenuInitInfo(mit);
            NpcInitInfo nit = NpcCreator.CreateRandomNpcMainInitInfo();
            NpcMainMenuInitInfos.Add(mit);
        }
        UnityEngine.Random.state = rs;
    }

    private static void CreateRandomStartPets()
    {
        UnityEngine.Random.State rs = UnityEngine.Random.state;
        // Same save, reseed and restore of the Random state as for colonists.
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);

        PetMainMenuInitInfos.Clear();
        for (int i = 0; i < MAX_START_PETS_COUNT; i++)
        {
            PetMainMenuInitInfo pit = new PetMainMenuInitInfo();
            RandomizePetMainMenuInitInfo(pit, true, true);
            PetMainMenuInitInfos.Add(pit);
        }
        UnityEngine.Random.state = rs;

        // Runs after the pets exist, because the feed swap reads the first pet's feed item.
        TryUpdateAnimalFeedItem();
    }

    /// <summary>
    /// Randomizes the pet main menu init info.
    /// </summary>
    /// <param name="petMainMenuInitInfo">Pet main menu init info.</param>
    /// <param name="isNoneAllowed">If set to <c>true</c> is none allowed.</param>
    /// <param name="autoSearchOwner">If set to <c>false</c> extract current owner.</param>
    public static void RandomizePetMainMenuInitInfo(PetMainMenuInitInfo petMainMenuInitInfo, bool isNoneAllowed, bool autoSearchOwner)
    {
        //Extract Npc Owner
        int lastOwnerID = petMainMenuInitInfo.AnimalInitInfo != null ? petMainMenuInitInfo.AnimalInitInfo.CreatureOwnerID : -1;

        //Get Behaviour
        if (petMainMenuInitInfo.AnimalInitInfo != null)
        {
            // A saved owner outside 0..START_NPC_COUNT-1 is dropped to -1; with three colonists,
            // owner 3 becomes -1.
            if (lastOwnerID < 0 || lastOwnerID >= NpcMainManager.START_NPC_COUNT)
            {
                lastOwnerID = -1;
            }
        }

        // Replaces the pet with a fresh random one from ALLOWED_PET_IDS; the old AnimalInitInfo is
        // read only for its owner above.
        petMainMenuInitInfo.ItemPet = ItemDataBase.GetItemByID<ItemAnimal>(TRandom.GetRandomValueOfList(ALLOWED_PET_IDS));
        petMainMenuInitInfo.AnimalInitInfo = new AnimalInitInfo();
        NpcCreator.CreateAnimalInitInfoGeneral(petMainMenuInitInfo.AnimalInitInfo, petMainMenuInitInfo.ItemPet);
        NpcCreator.CreatePetNameByAnimalInitInfo(petMainMenuInitInfo.AnimalInitInfo);

        petMainMenuInitInfo.AnimalInitInfo.IsNone = false;

        // IsNone was just set to false, so the owner is 0 when autoSearchOwner is true, and
        // otherwise the checked previous owner, which may be -1.
        petMainMenuInitInfo.AnimalInitInfo.CreatureOwnerID = petMainMenuInitInfo.AnimalInitInfo.IsNone ? -1 : (autoSearchOwner ? 0 : lastOwnerID);
        CreateImageFromInitInfo(petMainMenuInitInfo);

        // A new pet can change which feed the start items should contain.
        TryUpdateAnimalFeedItem();
    }

    private static void AutoSearchOwner(PetMainMenuInitInfo petMainMenuInitInfo, int lastOwnerID)
    {
        
    }

    public static void RandomizeNpcMainMenuInitInfo(NpcMainMenuInitInfo npcMainMenuInitInfo)
    {
        // Builds a complete random colonist, then mirrors its clothing IDs into menu item
        // references so the UI and the portrait use the same items.
        NpcInitInfo nit = NpcCreator.CreateRandomNpcMainInitInfo();

        npcMainMenuInitInfo.ItemClothesH = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemIDH);
        npcMainMenuInitInfo.ItemClothesS = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemIDS);
        // The top slot always uses item 15000, and the NpcInitInfo is set to match further down.
        npcMainMenuInitInfo.ItemClothesT = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(15000);
        npcMainMenuInitInfo.ItemClothes0 = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemID0);
        npcMainMenuInitInfo.ItemClothes1 = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemID1);

        // Converts the hair color into a palette index for the UI selector.
        npcMainMenuInitInfo.ColorIndexHair = MainManager.NpcManager.NpcCustomizationManager.GetIndexOfHairColor(nit.ColorHeadHair);
        npcMainMenuInitInfo.HairCutIndex = nit.NpcHairSetID;

        npcMainMenuInitInfo.NpcInitInfo = nit;

        // Forces the top to item 15000 in white, whatever the random roll gave, to keep it in line
        // with ItemClothesT above.
        nit.NpcClothesSetInitInfo.ItemIDT = 15000;
        nit.NpcClothesSetInitInfo.ColorTR = Color.white;

        // The skill total must be current before the portrait and UI read this entry.
        RecheckSkillValues(npcMainMenuInitInfo);
        CreateImageFromInitInfo(npcMainMenuInitInfo);
    }

    /// <summary>
    /// Changes the pet.
    /// </summary>
    /// <param name="petMainMenuInitInfo">Pet main menu init info.</param>
    /// <param name="itemPet">Item pet.</param>
    /// <param name="isNone">If set to <c>true</c> is none.</param>
    public static void ChangePet(PetMainMenuInitInfo petMainMenuInitInfo, ItemAnimal itemPet, bool isNone)
    {
        //Extract Npc Owner
        int lastOwnerID = petMainMenuInitInfo.AnimalInitInfo != null ? petMainMenuInitInfo.AnimalInitInfo.CreatureOwnerID : -1;

        //Get Behaviour
        if (petMainMenuInitInfo.AnimalInitInfo != null)
        {
            // Choosing none, or an owner outside the used colonists, clears the owner to -1.
            if (isNone || lastOwnerID < 0 || lastOwnerID >= NpcMainManager.START_NPC_COUNT)
            {
                lastOwnerID = -1;
            }
        }

        // A real pet replacing an earlier entry falls back to colonist 0 when it had no valid
        // owner; with START_NPC_COUNT 2 and old owner 2, it ends at 0. With no earlier entry the
        // owner stays -1.
        if (petMainMenuInitInfo.AnimalInitInfo != null && !isNone && lastOwnerID == -1)
        {
            lastOwnerID = 0;
        }

        petMainMenuInitInfo.ItemPet = itemPet;
        // A fresh AnimalInitInfo is built, so name, colors and other generated traits are rerolled
        // even when the same pet item is picked again.
        petMainMenuInitInfo.AnimalInitInfo = new AnimalInitInfo();
        NpcCreator.CreateAnimalInitInfoGeneral(petMainMenuInitInfo.AnimalInitInfo, petMainMenuInitInfo.ItemPet);
        NpcCreator.CreatePetNameByAnimalInitInfo(petMainMenuInitInfo.AnimalInitInfo);

        petMainMenuInitInfo.AnimalInitInfo.IsNone = isNone;
        petMainMenuInitInfo.AnimalInitInfo.CreatureOwnerID = lastOwnerID;
        CreateImageFromInitInfo(petMainMenuInitInfo);

        // The colonist UI is refreshed because pet ownership is shown with the colonists.
        UpdateNpcUI();
        TryUpdateAnimalFeedItem();
    }

    /// <summary>
    /// Changes the pet owner.
    /// </summary>
    /// <param name="petMainMenuInitInfo">Pet main menu init info.</param>
    /// <param name="index">Index.</param>
    public static void ChangePetOwner(PetMainMenuInitInfo petMainMenuInitInfo, int index)
    {
        // No range check; callers pass a colonist index, and AnimalInitInfo must be non-null.
        petMainMenuInitInfo.AnimalInitInfo.CreatureOwnerID = index;
        UpdateNpcUI();
    }

    public static void RandomizeSkills(NpcMainMenuInitInfo npcMainMenuInitInfo)
    {
        // Rerolls only the skills and keeps appearance and clothing; the total is then recomputed
        // for the budget check.
        NpcCreator.CreateRandomNpcMainInitInfoSkills(npcMainMenuInitInfo.NpcInitInfo);
        RecheckSkillValues(npcMainMenuInitInfo);
    }

    public static void LoadStartNpcs(SaveNpcInitInfo[] saveNpcInitInfos)
    {
        // The list is rebuilt from the save; a shorter array gives fewer than MAX_START_NPCS_COUNT
        // entries.
        NpcMainMenuInitInfos.Clear();
        for (int i = 0; i < MAX_START_NPCS_COUNT && i < saveNpcInitInfos.Length; i++)
        {
            NpcMainMenuInitInfo mit = new NpcMainMenuInitInfo();
            // Same clothing, hair and top setup as RandomizeNpcMainMenuInitInfo, applied to loaded
            // data.
            NpcInitInfo nit = NpcInitInfo.Load(saveNpcInitInfos[i]);

            mit.ItemClothesH = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemIDH);
            mit.ItemClothesS = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemIDS);
            mit.ItemClothesT = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(15000);
            mit.ItemClothes0 = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemID0);
            mit.ItemClothes1 = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemID1);

            mit.ColorIndexHair = MainManager.NpcManager.NpcCustomizationManager.GetIndexOfHairColor(nit.ColorHeadHair);
            mit.HairCutIndex = nit.NpcHairSetID;

            mit.NpcInitInfo = nit;

            nit.NpcClothesSetInitInfo.ItemIDT = 15000;
            nit.NpcClothesSetInitInfo.ColorTR = Color.white;

            RecheckSkillValues(mit);

            CreateImageFromInitInfo(mit);
            NpcMainMenuInitInfos.Add(mit);
        }
    }

    /// <summary>
    /// Replaces one slot; index must already exist in NpcMainMenuInitInfos or the list indexer
    /// throws.
    /// </summary>
    public static void LoadStartNpc(SaveNpcInitInfo saveNpcInitInfo, int index)
    {
        NpcMainMenuInitInfo mit = new NpcMainMenuInitInfo();
        NpcInitInfo nit = NpcInitInfo.Load(saveNpcInitInfo);

        mit.ItemClothesH = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemIDH);
        mit.ItemClothesS = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemIDS);
        mit.ItemClothesT = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(15000);
        mit.ItemClothes0 = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemID0);
        mit.ItemClothes1 = ItemDataBase.TryGetItemOfTypeWithID<ItemClothes>(nit.NpcClothesSetInitInfo.ItemID1);

        mit.ColorIndexHair = MainManager.NpcManager.NpcCustomizationManager.GetIndexOfHairColor(nit.ColorHeadHair);
        mit.HairCutIndex = nit.NpcHairSetID;

        mit.NpcInitInfo = nit;

        nit.NpcClothesSetInitInfo.ItemIDT = 15000;
        nit.NpcClothesSetInitInfo.ColorTR = Color.white;


        RecheckSkillValues(mit);

        CreateImageFromInitInfo(mit);
        NpcMainMenuInitInfos[index] = mit;
    }

    public static int GetIndexOfNpcMainMenuInitInfo(NpcMainMenuInitInfo npcMainMenuInitInfo)
    {
        // Reference lookup; returns -1 for an entry not in the list.
        return NpcMainMenuInitInfos.IndexOf(npcMainMenuInitInfo);
    }



    public static void LoadStartPets(SaveAnimalInitInfo[] saveAnimalInitInfos)
    {
        // Unlike LoadStartNpcs, nothing is cleared: existing entries are overwritten in place, and
        // slots past the array length keep their current pets.
        for (int i = 0; i < MAX_START_PETS_COUNT && i < saveAnimalInitInfos.Length; i++)
        {
            AnimalInitInfo ait = AnimalInitInfo.Load(saveAnimalInitInfos[i]);
            PetMainMenuInitInfos[i].AnimalInitInfo = ait;
            // The pet item is looked up again from the saved ItemID, so ItemPet matches the loaded
            // animal.
            PetMainMenuInitInfos[i].ItemPet = ItemDataBase.GetItemByID<ItemAnimal>(ait.ItemID);
            CreateImageFromInitInfo(PetMainMenuInitInfos[i]);
        }
    }

    /// <summary>
    /// Overwrites one existing pet slot; index must be within PetMainMenuInitInfos.
    /// </summary>
    public static void LoadStartPet(SaveAnimalInitInfo saveAnimalInitInfo, int index)
    {
        AnimalInitInfo ait = AnimalInitInfo.Load(saveAnimalInitInfo);
        PetMainMenuInitInfos[index].AnimalInitInfo = ait;
        PetMainMenuInitInfos[index].ItemPet = ItemDataBase.GetItemByID<ItemAnimal>(ait.ItemID);
        CreateImageFromInitInfo(PetMainMenuInitInfos[index]);
    }

    /// <summary>
    /// Gets the index of pet main menu init info.
    /// </summary>
    /// <returns>The index of pet main menu init info.</returns>
    /// <param name="petMainMenuInitInfo">Pet main menu init info.</param>
    public static int GetIndexOfPetMainMenuInitInfo(PetMainMenuInitInfo petMainMenuInitInfo)
    {
        return PetMainMenuInitInfos.IndexOf(petMainMenuInitInfo);
    }

    public static void ChangeNpcSkillLevel(NpcMainMenuInitInfo npcMainMenuInitInfo, int type, int value)
    {
        // GetNextSkillValue gets the current value and the step, and its result replaces the
        // skill's value.
        npcMainMenuInitInfo.NpcInitInfo.SkillValues[type].Value = NpcAttributeManager.GetNextSkillValue(npcMainMenuInitInfo.NpcInitInfo.SkillValues[type].Value, value);

        RecheckSkillValues(npcMainMenuInitInfo);
    }

    public static void ChangeNpcSkillTalentLevel(NpcMainMenuInitInfo npcMainMenuInitInfo, int type, int value)
    {
        // The talent level cycles through 0, 1 and 2: a positive value steps 0 to 1 to 2 and back
        // to 0, any other value steps 0 to 2 to 1 and back to 0. Levels outside 0 to 2 are left
        // unchanged.
        if (npcMainMenuInitInfo.NpcInitInfo.SkillValues[type].TalentLevel == 0)
        {
            npcMainMenuInitInfo.NpcInitInfo.SkillValues[type].TalentLevel = (byte)(value > 0 ? 1 : 2);
        }
        else if (npcMainMenuInitInfo.NpcInitInfo.SkillValues[type].TalentLevel == 1)
        {
            npcMainMenuInitInfo.NpcInitInfo.SkillValues[type].TalentLevel = (byte)(value > 0 ? 2 : 0);
        }
        else if (npcMainMenuInitInfo.NpcInitInfo.SkillValues[type].TalentLevel == 2)
        {
            npcMainMenuInitInfo.NpcInitInfo.SkillValues[type].TalentLevel = (byte)(value > 0 ? 0 : 1);
        }
        RecheckSkillValues(npcMainMenuInitInfo);
    }

    /// <summary>
    /// Skill cost of a colonist: the level from each skill value plus 5 per talent level. Skills at
    /// levels 3 and 2 with talents 1 and 0 cost 3 + 5 + 2 + 0 = 10.
    /// </summary>
    private static void RecheckSkillValues(NpcMainMenuInitInfo npcMainMenuInitInfo)
    {
        npcMainMenuInitInfo.START_COLONIST_CURRENT_SKILL_LEVEL = 0;
        foreach (var v in npcMainMenuInitInfo.NpcInitInfo.SkillValues)
        {
            npcMainMenuInitInfo.START_COLONIST_CURRENT_SKILL_LEVEL += NpcAttributeManager.GetSkillLevelFromValue(v.Value);
            npcMainMenuInitInfo.START_COLONIST_CURRENT_SKILL_LEVEL += v.TalentLevel * 5;
        }
    }

    public static bool IsStartSkillsValid(NpcMainMenuInitInfo npcMainMenuInitInfo)
    {
        // The limit is inclusive: a total of exactly START_COLONIST_MAX_SKILL_LEVELS is valid.
        return npcMainMenuInitInfo.START_COLONIST_CURRENT_SKILL_LEVEL <= START_COLONIST_MAX_SKILL_LEVELS;
    }

    public static bool IsAllStartSkillsValid()
    {
        // Only the colonists in use are checked; unused slots may be over budget.
        for (int i = 0; i < START_NPC_COUNT; i++)
        {
            if (!IsStartSkillsValid(NpcMainMenuInitInfos[i]))
            {
                return false;
            }
        }
        return true;
    }

    public static void ReInitMenu()
    {
        // Rebuilds the items panel, then the colonist panel, then enters edit mode on the first
        // colonist.
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameItemsPanelScript.ReInit();
        UpdateNpcUI();

        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.SetEditMode(true);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.SetNpcSelectedAtIndex(0);



    }

    public static void UpdateNpcUI()
    {
        // After the panel is rebuilt, the current colonist and pet indexes are selected again so
        // the selection survives the refresh.
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInit();
        
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.SetNpcSelectedAtIndex(MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.CurrentNpcIndex);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.SetPetSelectedAtIndex(MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.CurrentPetIndex);

        // Both edit panels are reinitialized last so they show the reselected entries.
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.ReInit();
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistPetEditPanelScript.ReInit();
    }

    //Drop down selected -> initInfo is changed
    public static void ReInitStartColonists(UINewGameScenarioPanelScript.UIItemScenarioColonist u)
    {
        // Applies the scenario's colonist count and skill budget before checking the colonists
        // against the new budget.
        START_NPC_COUNT = u.Colonists;
        START_COLONIST_MAX_SKILL_LEVELS = u.MaxSkillLevel;
        // All MAX_START_NPCS_COUNT slots are visited, so the list must hold that many entries.
        for (int i = 0; i < MAX_START_NPCS_COUNT; i++)
        {
            // Any colonist whose total differs from the new budget, above or below, gets its
            // skills rerolled with the new budget passed to CreateRandomSkills.
            if (NpcMainMenuInitInfos[i].START_COLONIST_CURRENT_SKILL_LEVEL != START_COLONIST_MAX_SKILL_LEVELS)
            {
                NpcTraitManager.CreateAllDisabledSkillsList(NpcMainMenuInitInfos[i].NpcInitInfo);
                NpcCreator.CreateRandomSkills(NpcMainMenuInitInfos[i].NpcInitInfo, 12, START_COLONIST_MAX_SKILL_LEVELS, 4, 2);
                RecheckSkillValues(NpcMainMenuInitInfos[i]);
            }
        }

        START_PET_COUNT = u.Pets;

        UpdateNpcUI();
    }

    public static void ReInitStartTechnologies(UINewGameScenarioPanelScript.UIItemScenarioTechnology u)
    {
        // The list is replaced, not merged, so science fields from an earlier scenario do not
        // remain.
        StartScienceFields.Clear();
        foreach (int i in u.ScienceFields)
        {
            StartScienceFields.Add(i);
        }
    }

    public static void ChangeCountNpcsStartAndReInit(int value)
    {
        START_NPC_COUNT += value;
        // Kept between 1 and MAX_START_NPCS_COUNT; at 4, a step of +1 gives 5 and is clamped back
        // to 4.
        START_NPC_COUNT = Mathf.Clamp(START_NPC_COUNT, 1, MAX_START_NPCS_COUNT);
        UpdateNpcUI();

    }

    public static void ChangeCountPetsStartAndReInit(int value)
    {
        START_PET_COUNT += value;
        // Kept between 1 and MAX_START_PETS_COUNT, so at least one pet slot stays in use.
        START_PET_COUNT = Mathf.Clamp(START_PET_COUNT, 1, MAX_START_PETS_COUNT);
        UpdateNpcUI();

    }

    public static void CreateImageFromInitInfo(PetMainMenuInitInfo petMainMenuInitInfo)
    {
        // Only pets whose look info uses mask sprites get a generated portrait; for other pets
        // SpritePassportHead is left as it was.
        if (!petMainMenuInitInfo.ItemPet.PSICreatureLookInfo.IsUseMaskSprites)
        {
            return;
        }

        // The two mask textures are tinted with the pet's ColorR and ColorG, and the result is
        // written into SpritePassportHead through the ref.
        MainManager.PassPortImageCamera.CreateSpriteAnimalColorMask(
            ref petMainMenuInitInfo.SpritePassportHead,
            petMainMenuInitInfo.ItemPet.PSICreatureLookInfo.SpriteColorMask0.texture, 
            petMainMenuInitInfo.ItemPet.PSICreatureLookInfo.SpriteColorMask1.texture,
            petMainMenuInitInfo.AnimalInitInfo.AnimalColorSetInitInfo.ColorR,
            petMainMenuInitInfo.AnimalInitInfo.AnimalColorSetInitInfo.ColorG);
    }

    /// <summary>
    /// Dresses the one shared passport model with this colonist's colors and clothes and then
    /// captures it. Each call overwrites the same materials, so the capture must follow the setup.
    /// </summary>
    public static void CreateImageFromInitInfo(NpcMainMenuInitInfo npcMainMenuInitInfo)
    {
        Material headMat = MainManager.PassPortImageCamera.PassPortImageModel.MaterialHead;
        Material bodyMat = MainManager.PassPortImageCamera.PassPortImageModel.MaterialBody;

        //Head
        headMat.SetColor("_ColorSkin", npcMainMenuInitInfo.NpcInitInfo.ColorSkin);
        // The hair texture depends on gender and hair set ID, which is why SetNewGenderNpc resets
        // the hair ID.
        headMat.SetTexture("_TexHair", MainManager.NpcManager.NpcCustomizationManager.GetNpcHairSetAtID(npcMainMenuInitInfo.NpcInitInfo.NpcHairSetID, npcMainMenuInitInfo.NpcInitInfo.Gender));
        headMat.SetColor("_ColorHair", npcMainMenuInitInfo.NpcInitInfo.ColorHeadHair);

        //Body
        bodyMat.SetColor("_ColorSkin", npcMainMenuInitInfo.NpcInitInfo.ColorSkin);

        //Top
        if (npcMainMenuInitInfo.ItemClothesT != null)
        {
            // Slots without an item get a fully transparent color, so clothes from the previous
            // colonist do not show through.
            bodyMat.SetTexture("_TexT", npcMainMenuInitInfo.ItemClothesT.PSIClothesGeneral.TextureBodyNormal);
            bodyMat.SetColor("_ColorT", npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorTR);
        }
        else
        {
            bodyMat.SetColor("_ColorT", new Color(0, 0, 0, 0));
        }

        //Clothes 0
        if (npcMainMenuInitInfo.ItemClothes0 != null)
        {
            bodyMat.SetTexture("_Tex0", npcMainMenuInitInfo.ItemClothes0.PSIClothesGeneral.TextureBodyNormal);
            bodyMat.SetColor("_Color0R", npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0R);
            bodyMat.SetColor("_Color0G", npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0G);
            bodyMat.SetColor("_Color0B", npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0B);
        }
        else
        {
            bodyMat.SetColor("_Color0R", new Color(0, 0, 0, 0));
            bodyMat.SetColor("_Color0G", new Color(0, 0, 0, 0));
            bodyMat.SetColor("_Color0B", new Color(0, 0, 0, 0));
        }

        //Clothes 1
        if (npcMainMenuInitInfo.ItemClothes1 != null)
        {
            bodyMat.SetTexture("_Tex1", npcMainMenuInitInfo.ItemClothes1.PSIClothesGeneral.TextureBodyNormal);
            bodyMat.SetColor("_Color1R", npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1R);
            bodyMat.SetColor("_Color1G", npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1G);
            bodyMat.SetColor("_Color1B", npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1B);
        }
        else
        {
            bodyMat.SetColor("_Color1R", new Color(0, 0, 0, 0));
            bodyMat.SetColor("_Color1G", new Color(0, 0, 0, 0));
            bodyMat.SetColor("_Color1B", new Color(0, 0, 0, 0));
        }
        bodyMat.SetInt("_IsC1Out", npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.IsC0Out ? 1 : 0);

        //Destroy prev images
        if (npcMainMenuInitInfo.SpritePassportHead != null)
        {
            // The textures of the previous portraits are destroyed before new ones are captured
            // into the same fields.
            UnityEngine.Object.Destroy(npcMainMenuInitInfo.SpritePassportHead.texture);
        }

        if (npcMainMenuInitInfo.SpritePassportHeadFar != null)
        {
            UnityEngine.Object.Destroy(npcMainMenuInitInfo.SpritePassportHeadFar.texture);
        }

        //Apply to model
        MainManager.PassPortImageCamera.PassPortImageModel.SetHead(npcMainMenuInitInfo.ItemClothesH,
            npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHR,
            npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHR,
            npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHG,
            npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHB
        );
        // Head and special items are set on the model, then the configured materials are assigned
        // to the body and head renderers before capture.
        MainManager.PassPortImageCamera.PassPortImageModel.SetSpecial(npcMainMenuInitInfo.ItemClothesS, npcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSR);

        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererBody.material = bodyMat;
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererHead.material = headMat;

        //Capture Image
        MainManager.PassPortImageCamera.CreateSprite(ref npcMainMenuInitInfo.SpritePassportHead, false);
        // Two captures are made: the bool selects the far variant stored in SpritePassportHeadFar.
        MainManager.PassPortImageCamera.CreateSprite(ref npcMainMenuInitInfo.SpritePassportHeadFar, true);
    }

    public static void SetNewGenderNpc(NpcMainMenuInitInfo npcMainMenuInitInfo, Creature.GENDER gender)
    {
        npcMainMenuInitInfo.NpcInitInfo.Gender = gender;

        // The face set is derived from appearance and gender, and the hair is reset to set 0 so
        // the hair ID is valid for the new gender.
        npcMainMenuInitInfo.NpcInitInfo.NpcFaceSetID = NpcCustomizationManager.GetNpcAppearanceSetFaceSetIDByGennder(npcMainMenuInitInfo.NpcInitInfo.NpcAppearanceID, gender);
        npcMainMenuInitInfo.HairCutIndex = 0;
        npcMainMenuInitInfo.NpcInitInfo.NpcHairSetID = 0;
        CreateImageFromInitInfo(npcMainMenuInitInfo);
    }

    public static void SetNewGenderPet(PetMainMenuInitInfo npcMainMenuInitInfo, Creature.GENDER gender)
    {
        // Only the gender changes; the pet portrait is not re-rendered.
        npcMainMenuInitInfo.AnimalInitInfo.Gender = gender;
    }

    public static void ChangeApperanceID(NpcMainMenuInitInfo npcMainMenuInitInfo, int value)
    {
        // A value of 1 steps forward and any other value steps back, wrapping at both ends. With 5
        // sets, ID 4 plus 1 gives 0, and ID 0 minus 1 gives 4.
        if (value == 1)
        {
            npcMainMenuInitInfo.NpcInitInfo.NpcAppearanceID++;
            if (npcMainMenuInitInfo.NpcInitInfo.NpcAppearanceID >= NpcCustomizationManager.NpcAppearenceSets.Count)
            {
                npcMainMenuInitInfo.NpcInitInfo.NpcAppearanceID = 0;
            }
        }
        else
        {
            npcMainMenuInitInfo.NpcInitInfo.NpcAppearanceID--;
            if (npcMainMenuInitInfo.NpcInitInfo.NpcAppearanceID < 0)
            {
                npcMainMenuInitInfo.NpcInitInfo.NpcAppearanceID = NpcCustomizationManager.NpcAppearenceSets.Count - 1;
            }
        }
        // Skin color and face set follow the new appearance set, so all three stay consistent.
        NpcAppearanceSet nas = NpcCustomizationManager.GetNpcAppearanceSetByID(npcMainMenuInitInfo.NpcInitInfo.NpcAppearanceID);
        NpcSkinColorSet nscs = NpcCustomizationManager.GetNpcSkinColorSetByID(nas.NpcSkinColorSetID);

        NpcCreator.SetNpcInitInfoSkinColor(npcMainMenuInitInfo.NpcInitInfo, nscs);
        npcMainMenuInitInfo.NpcInitInfo.NpcFaceSetID = NpcCustomizationManager.GetNpcAppearanceSetFaceSetIDByGennder(npcMainMenuInitInfo.NpcInitInfo.NpcAppearanceID, npcMainMenuInitInfo.NpcInitInfo.Gender);

        CreateImageFromInitInfo(npcMainMenuInitInfo);
    }

    public static void UpdateItemUI()
    {
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameItemsPanelScript.ReInit();

    }

    public static void ReloadStartItems(SaveItemUnitResource[] saveItemUnits)
    {
        StartItemUnits.Clear();
        // Saved entries whose item ID is unknown to ItemDataBase are skipped, so the result can be
        // shorter than the save.
        foreach (SaveItemUnitResource siur in saveItemUnits)
        {
            ItemResource ir = ItemDataBase.GetItemByID<ItemResource>(siur.ItemID);
            if (ir == null)
            {
                //Missing Mod?
                continue;
            }
            StartItemUnits.Add(ItemUnitResource.NewItemUnitResource(ir, siur.Count));
        }

        RecheckItemValues();
        UpdateItemUI();
    }

    public static void TryUpdateAnimalFeedItem()
    {
        // Runs only after a scenario has set uCheck, when at least one pet exists and the first
        // pet is a real animal.
        if (uCheck == null || PetMainMenuInitInfos.Count == 0 || PetMainMenuInitInfos[0].AnimalInitInfo.IsNone)
        {
            return;
        }

        // A different number of entries means the player has edited the list, so it is left alone.
        if (uCheck.ItemUnits.Count != StartItemUnits.Count)
        {
            return;
        }

        // Slots are compared by position. A feed item in both lists counts as matching regardless
        // of count; every other slot must have the same item and count, and any difference stops
        // the swap.
        for (int i = 0; i < uCheck.ItemUnits.Count; i++)
        {
            if (IsAnimalFeedItem(uCheck.ItemUnits[i].Item))
            {
                if (IsAnimalFeedItem(StartItemUnits[i].Item))
                {
                    continue;
                }
            }
            //rest is not animal feed, just compare items
            if (uCheck.ItemUnits[i].Item == StartItemUnits[i].Item && uCheck.ItemUnits[i].Count == StartItemUnits[i].Count)
            {
                continue;
            }
            return;
        }

        // The first pet's feed item replaces every feed item in the start list, keeping each
        // count.
        int newItmeID = PetMainMenuInitInfos[0].ItemPet.PSIAnimalFoodInfo.ItemIDAnimalFeed;
        for (int i = 0; i < StartItemUnits.Count; i++)
        {
            if (IsAnimalFeedItem(StartItemUnits[i].Item))
            {
                // The unit is copied out, changed and stored back, so the change reaches the list
                // even if ItemUnitResource is a value type.
                ItemUnitResource us = StartItemUnits[i];
                us.Item = ItemDataBase.GetItemByID<ItemResource>(newItmeID);
                StartItemUnits[i] = us;
            }
        }

        RecheckItemValues();
        UpdateItemUI();

    }

    private static bool IsAnimalFeedItem(ItemResource item)
    {
        if (item != null)
        {
            // Three item IDs are treated as animal feed; a null item is not feed.
            if (item.PSIItem.ID == 1295 || item.PSIItem.ID == 1296 || item.PSIItem.ID == 1298)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Last scenario item set, kept so TryUpdateAnimalFeedItem can tell whether the player has
    /// changed the start items.
    /// </summary>
    private static UINewGameScenarioPanelScript.UIItemScenarioItem uCheck = null;

    public static void ReInitItemsStartValue(UINewGameScenarioPanelScript.UIItemScenarioItem u)
    {
        uCheck = u;
        START_ITEMS_MAX_VALUE = u.MaxStartItemsValue;
        // The start list gets its own entries, so editing it leaves uCheck.ItemUnits intact for
        // the later comparison.
        StartItemUnits.Clear();
        foreach (ItemUnitResource i in u.ItemUnits)
        {
            StartItemUnits.Add(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(i.Item.PSIItem.ID), i.Count));
        }
        RecheckItemValues();
        UpdateItemUI();
        // Runs last, so the feed in the fresh scenario list matches the first pet.
        TryUpdateAnimalFeedItem();
    }

    public static void AddNewItemUnit()
    {
        //Stone
        StartItemUnits.Add(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(1000), 1));
        RecheckItemValues();
        UpdateItemUI();
    }

    public static void DeleteStartItemAtIndex(int index)
    {
        // List.RemoveAt throws for an index outside 0..Count-1.
        StartItemUnits.RemoveAt(index);
        RecheckItemValues();
        UpdateItemUI();
    }

    public static void ChangeStartItemCounAtIndex(int index, int count)
    {
        // Out-of-range indexes are ignored silently.
        if (index < 0 || index >= StartItemUnits.Count)
        {
            return;
        }

        // A new unit is built instead of changing the stored one, keeping the item and setting the
        // new count.
        StartItemUnits[index] = ItemUnitResource.NewItemUnitResource(StartItemUnits[index].Item, count);
        RecheckItemValues();
        UpdateItemUI();
    }

    public static void ChangeStartItemItemAtIndex(int index, ItemResource item)
    {
        if (index < 0 || index >= StartItemUnits.Count)
        {
            return;
        }

        StartItemUnits[index] = ItemUnitResource.NewItemUnitResource(item, StartItemUnits[index].Count);
        RecheckItemValues();
        UpdateItemUI();
    }

    private static void RecheckItemValues()
    {
        // 10 units with ValueNewGame 5 and 2 units with ValueNewGame 100 give 50 + 200 = 250,
        // within the default 750.
        START_ITEMS_CURRENT_VALUE = 0;
        foreach (ItemUnitResource i in StartItemUnits)
        {
            START_ITEMS_CURRENT_VALUE += i.Item.PSIResource.ValueNewGame * i.Count;
        }
    }

    public static bool IsStartItemsValid()
    {
        // The limit is inclusive, so a total of exactly START_ITEMS_MAX_VALUE is valid.
        return START_ITEMS_CURRENT_VALUE <= START_ITEMS_MAX_VALUE;
    }

    public static NTS_NpcInitInfo[] GetNTS_NpcInitInfos()
    {
        // Only the first START_NPC_COUNT colonists are converted, in slot order.
        NTS_NpcInitInfo[] ntsis = new NTS_NpcInitInfo[START_NPC_COUNT];
        for (int i = 0; i < START_NPC_COUNT; i++)
        {
            ntsis[i] = NTS_NpcInitInfo.ConvertFrom(NpcMainMenuInitInfos[i].NpcInitInfo);
        }
        return ntsis;
    }

    public static NTS_AnimalInitInfo[] GetNTS_AnimalInitInfos()
    {
        int animalCount = 0;
        // The first pass counts the real pets so the array can be sized exactly; with three slots
        // and the middle one set to none, the result has two entries.
        for (int i = 0; i < START_PET_COUNT; i++)
        {
            if (!PetMainMenuInitInfos[i].AnimalInitInfo.IsNone)
            {
                animalCount++;
            }
        }

        NTS_AnimalInitInfo[] ntsis = new NTS_AnimalInitInfo[animalCount];
        int count = 0;
        // The second pass fills the array in slot order, skipping slots marked none.
        for (int i = 0; i < START_PET_COUNT; i++)
        {
            if (!PetMainMenuInitInfos[i].AnimalInitInfo.IsNone)
            {
                ntsis[count] = NTS_AnimalInitInfo.ConvertFrom(PetMainMenuInitInfos[i].AnimalInitInfo);
                count++;
            }
        }
        return ntsis;
    }

    public static NTS_ItemUnitResource[] GetNTS_ItemUnits()
    {
        // All start items are converted in list order, with no value check; IsStartItemsValid does
        // that separately.
        NTS_ItemUnitResource[] ntius = new NTS_ItemUnitResource[StartItemUnits.Count];
        for (int i = 0; i < StartItemUnits.Count; i++)
        {
            ntius[i] = NTS_ItemUnitResource.ConvertFrom(StartItemUnits[i]);
        }
        return ntius;
    }
}
