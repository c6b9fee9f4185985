/*
 * Tracks placed battlements in a static dictionary keyed by terrain block and rotation, and
 * mirrors each battlement or pre-battlement into the shared TerrainBlockInfoDataBase on both its
 * own block and the block beneath it. AddBattlement and RemoveBattlement update the dictionary
 * first and then the per-block entries through AddBlockEntry and RemoveBlockEntry. Pre-battlement
 * components touch only the per-block entries, and BuildPreManager is checked for them separately.
 * Validation walks a batch of requested placements and clears IsBuildingValid on each one whose
 * key is taken, whose block rules fail, or whose block lies outside the map border. The ref
 * overload reuses one scratch BuildBattlementInfoTotal, so its calls must not overlap.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public class BuildBattlementsManager : MonoBehaviour {
    #region PUBLIC VARIABLES

    /// <summary>
    /// Shared by every instance and by the static lookups. Keys come from
    /// BMF.GetBattlementsKey(block, rotation), so each block holds at most one placed battlement
    /// per rotation. Dictionary.Add throws on a duplicate key.
    /// </summary>
    public static Dictionary<string, TerrainBlockBattlementData> TerrainBlockBattlementDatas = new Dictionary<string, TerrainBlockBattlementData>();

    #endregion

    #region PRIVATE VARIABLES

    /// <summary>
    /// Scratch object reused on every call to the ref overload of
    /// CheckBuildBattlementInfoTotalValids. It is overwritten by CopyTo each time and still holds
    /// the last checked batch afterwards.
    /// </summary>
    private BuildBattlementInfoTotal BuildBattlementInfoTotalSERVERCHECK = new BuildBattlementInfoTotal();

    #endregion

    #region MONOBEHAVIOUR METHODS    

    #endregion

    #region PUBLIC METHODS

    public void Init() {

    }

    /// <summary>
    /// Destroys each battlement's GameObject immediately, then empties the dictionary. It yields
    /// once at the end so it can be run as a coroutine.
    /// </summary>
    public IEnumerator DestroyAll() {

        foreach (KeyValuePair<string, TerrainBlockBattlementData> t in TerrainBlockBattlementDatas) {
            DestroyImmediate(t.Value.BuildComponentBattlement.gameObject);
        }

        TerrainBlockBattlementDatas.Clear();

        yield return null;
    }

    public void ResetTransparency() {

        foreach (KeyValuePair<string, TerrainBlockBattlementData> t in TerrainBlockBattlementDatas) {
            t.Value.BuildComponentBattlement.ResetTransparency();
        }

    }


    /// <summary>
    /// Looks only at placed battlements. A null key or an unknown key returns null.
    /// </summary>
    public static BuildComponentBattlement CheckIfBuildComponentBattlementExists(string key) {

        if (key == null) return null;

        // CHECK IN BUILDINGCOMPONENT DICTIONARY -> IF YES RETURN
        if (BuildBattlementsManager.TerrainBlockBattlementDatas.ContainsKey(key)) {
            return BuildBattlementsManager.TerrainBlockBattlementDatas[key].BuildComponentBattlement;
        }


        return null;
    }

    public static BuildComponentBattlement CheckIfBuildComponentBattlementExists(TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType) {
        string key = BMF.GetBattlementsKey(terrainBlock, rotationType);
        return CheckIfBuildComponentBattlementExists(key);
    }

    /// <summary>
    /// Checks placed battlements first and falls back to the pre-battlement lookup in
    /// BuildPreManager. It returns null only when neither has the key, as far as that lookup
    /// returns null.
    /// </summary>
    public static BuildComponentBase CheckIfBuildComponentBattlementBaseExists(string key) {

        if (key == null) return null;

        // CHECK IN BUILDINGCOMPONENT DICTIONARY -> IF YES RETURN
        if (BuildBattlementsManager.TerrainBlockBattlementDatas.ContainsKey(key)) {
            return BuildBattlementsManager.TerrainBlockBattlementDatas[key].BuildComponentBattlement;
        }

        // GET IN BUILDCOMPONENTPRE BOX
        BuildComponentBase result = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPreBattlementAtTerrainBlock(key);

        return result;
    }

    public static BuildComponentBase CheckIfBuildComponentBattlementBaseExists(TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType) {
        string key = BMF.GetBattlementsKey(terrainBlock, rotationType);
        return CheckIfBuildComponentBattlementBaseExists(key);
    }


    /// <summary>
    /// A load entry is blocked for a null block, or when the block or the block below it has any
    /// database entry of any type.
    /// </summary>
    public static bool IsEntryBlockedOnLoad(TerrainBlock t) {
        if (t == null)
            return true;

        object ctbe = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<object>(t);
        if (ctbe != null)
            return true;

        ctbe = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<object>(TF.TerrainBlockBottomBlock(t));
        if (ctbe != null)
            return true;

        return false;
    }


    /// <summary>
    /// Registers the data on its block and also on the block below. A TerrainBlockBattlementObject
    /// is created for either block that has none, and that block is marked as a BATTLEMENT_BLOCK
    /// connector.
    /// </summary>
    public void AddBlockEntry(TerrainBlockBattlementData terrainBlockPowerCableData) {
        TerrainBlock selectedTerrainBlock = terrainBlockPowerCableData.TerrainBlock;

        TerrainBlockBattlementObject ctbe = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainBlockBattlementObject>(selectedTerrainBlock);
        if (ctbe == null) {
            ctbe = new TerrainBlockBattlementObject();
            MainManager.TerrainBlockInfoDataBase.AddEntry(selectedTerrainBlock, ctbe);
            MainManager.TerrainBlockInfoDataBase.SetIsConnectorTerrainBlock(selectedTerrainBlock, BuildComponentBase.CONNECTOR_TYPE.BATTLEMENT_BLOCK);
        }

        // The same data reference goes into both blocks' lists. RemoveBlockEntry therefore has to
        // receive this exact instance to clear both.
        ctbe.TerrainBlockBattlementDatas.Add(terrainBlockPowerCableData);

        // Add also to bottom block if exists
        TerrainBlock tbBottom = TF.TerrainBlockBottomBlock(terrainBlockPowerCableData.TerrainBlock);
        if (tbBottom == null)
            return;

        TerrainBlockBattlementObject ctbeUnderneath = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainBlockBattlementObject>(tbBottom);
        if (ctbeUnderneath == null) {
            ctbeUnderneath = new TerrainBlockBattlementObject();
            MainManager.TerrainBlockInfoDataBase.AddEntry(tbBottom, ctbeUnderneath);
            MainManager.TerrainBlockInfoDataBase.SetIsConnectorTerrainBlock(tbBottom, BuildComponentBase.CONNECTOR_TYPE.BATTLEMENT_BLOCK);
        }

        ctbeUnderneath.TerrainBlockBattlementDatas.Add(terrainBlockPowerCableData);
    }

    /// <summary>
    /// Same two-block pattern as the data overload, but into BuildComponentsPreBattlement. IsEmpty
    /// counts this list too, so a block entry survives while either list is non-empty.
    /// </summary>
    public void AddBlockEntry(BuildComponentPreBattlement buildComponent) {
        TerrainBlock selectedTerrainBlock = buildComponent.TerrainBlock;

        TerrainBlockBattlementObject ctbe = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainBlockBattlementObject>(selectedTerrainBlock);
        if (ctbe == null) {
            ctbe = new TerrainBlockBattlementObject();
            MainManager.TerrainBlockInfoDataBase.AddEntry(selectedTerrainBlock, ctbe);
            MainManager.TerrainBlockInfoDataBase.SetIsConnectorTerrainBlock(selectedTerrainBlock, BuildComponentBase.CONNECTOR_TYPE.BATTLEMENT_BLOCK);
        }

        ctbe.BuildComponentsPreBattlement.Add(buildComponent);

        // Add also to bottom block if exists
        TerrainBlock tbBottom = TF.TerrainBlockBottomBlock(buildComponent.TerrainBlock);
        if (tbBottom == null)
            return;

        TerrainBlockBattlementObject ctbeUnderneath = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainBlockBattlementObject>(tbBottom);
        if (ctbeUnderneath == null) {
            ctbeUnderneath = new TerrainBlockBattlementObject();
            MainManager.TerrainBlockInfoDataBase.AddEntry(tbBottom, ctbeUnderneath);
            MainManager.TerrainBlockInfoDataBase.SetIsConnectorTerrainBlock(tbBottom, BuildComponentBase.CONNECTOR_TYPE.BATTLEMENT_BLOCK);
        }

        ctbeUnderneath.BuildComponentsPreBattlement.Add(buildComponent);
    }


    /// <summary>
    /// Removes the data from the block and from the block below. The database entry is dropped only
    /// when IsEmpty is true. For example, if block A holds battlements at DEG_0 and DEG_90,
    /// removing one leaves a count of 1, and A's entry stays.
    /// </summary>
    public void RemoveBlockEntry(TerrainBlockBattlementData terrainBlockPowerCableData) {
        TerrainBlock selectedTerrainBlock = terrainBlockPowerCableData.TerrainBlock;

        TerrainBlockBattlementObject ctbe = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainBlockBattlementObject>(selectedTerrainBlock);
        if (ctbe != null) {

            ctbe.TerrainBlockBattlementDatas.Remove(terrainBlockPowerCableData);

            // Remove entry from building dictionary if empty
            if (ctbe.IsEmpty()) {
                MainManager.TerrainBlockInfoDataBase.RemoveEntry(selectedTerrainBlock, ctbe);
            }
        }

        // Remove also from bottom block if exists
        TerrainBlock tbBottom = TF.TerrainBlockBottomBlock(terrainBlockPowerCableData.TerrainBlock);
        if (tbBottom == null)
            return;

        TerrainBlockBattlementObject ctbeUnderNeath = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainBlockBattlementObject>(tbBottom);
        if (ctbeUnderNeath != null) {

            ctbeUnderNeath.TerrainBlockBattlementDatas.Remove(terrainBlockPowerCableData);

            // Remove entry from building dictionary if empty
            if (ctbeUnderNeath.IsEmpty()) {
                MainManager.TerrainBlockInfoDataBase.RemoveEntry(tbBottom, ctbeUnderNeath);
            }
        }
    }


    /// <summary>
    /// Mirror of the data overload for pre-battlement components. It does nothing for a block with
    /// no entry, and it still proceeds to the block below.
    /// </summary>
    public void RemoveBlockEntry(BuildComponentPreBattlement buildComponent) {
        TerrainBlock selectedTerrainBlock = buildComponent.TerrainBlock;

        TerrainBlockBattlementObject ctbe = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainBlockBattlementObject>(selectedTerrainBlock);
        if (ctbe != null) {

            ctbe.BuildComponentsPreBattlement.Remove(buildComponent);

            // Remove entry from building dictionary if empty
            if (ctbe.IsEmpty()) {
                MainManager.TerrainBlockInfoDataBase.RemoveEntry(selectedTerrainBlock, ctbe);
            }
        }

        // Remove also from bottom block if exists
        TerrainBlock tbBottom = TF.TerrainBlockBottomBlock(buildComponent.TerrainBlock);
        if (tbBottom == null)
            return;

        TerrainBlockBattlementObject ctbeUnderNeath = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainBlockBattlementObject>(tbBottom);
        if (ctbeUnderNeath != null) {

            ctbeUnderNeath.BuildComponentsPreBattlement.Remove(buildComponent);

            // Remove entry from building dictionary if empty
            if (ctbeUnderNeath.IsEmpty()) {
                MainManager.TerrainBlockInfoDataBase.RemoveEntry(tbBottom, ctbeUnderNeath);
            }
        }

    }


    /// <summary>
    /// The dictionary is filled before the database, so a duplicate key throws from Dictionary.Add
    /// before any block entry is created.
    /// </summary>
    public void AddBattlement(BuildComponentBattlement buildComponentBattlement) {
        TerrainBlockBattlementData powerCableData = CreateTerrainBlockBattlementData(buildComponentBattlement);

        // Add to building dictionary
        AddBlockEntry(powerCableData);
    }


    /// <summary>
    /// The key uses the component's block and BuildBattlementInfoSingle.RotationType. This must
    /// match the key RemoveTerrainBlockBattlementData computes later.
    /// </summary>
    private TerrainBlockBattlementData CreateTerrainBlockBattlementData(BuildComponentBattlement buildComponentBattlement) {

        TerrainBlockBattlementData terrainBlockPowerCableData = new TerrainBlockBattlementData();
        terrainBlockPowerCableData.TerrainBlock = buildComponentBattlement.TerrainBlock;
        terrainBlockPowerCableData.BuildComponentBattlement = buildComponentBattlement;
        TerrainBlockBattlementDatas.Add(BMF.GetBattlementsKey(buildComponentBattlement.TerrainBlock, buildComponentBattlement.BuildBattlementInfoSingle.RotationType), terrainBlockPowerCableData);

        return terrainBlockPowerCableData;
    }


    /// <summary>
    /// The dictionary entry is removed first and its data object is handed to RemoveBlockEntry.
    /// That is the same reference that AddBlockEntry stored on both blocks.
    /// </summary>
    public void RemoveBattlement(BuildComponentBattlement buildComponentBattlement) {
        TerrainBlockBattlementData powerCableData = RemoveTerrainBlockBattlementData(buildComponentBattlement);

        // Remove from building dictionary
        RemoveBlockEntry(powerCableData);
    }


    /// <summary>
    /// The indexer throws KeyNotFoundException for a battlement that was never added, before any
    /// database entry is touched.
    /// </summary>
    private TerrainBlockBattlementData RemoveTerrainBlockBattlementData(BuildComponentBattlement buildComponentBattlement) {
        TerrainBlockBattlementData terrainBlockPowerCableData = TerrainBlockBattlementDatas[BMF.GetBattlementsKey(buildComponentBattlement.TerrainBlock, buildComponentBattlement.BuildBattlementInfoSingle.RotationType)];
        TerrainBlockBattlementDatas.Remove(BMF.GetBattlementsKey(buildComponentBattlement.TerrainBlock, buildComponentBattlement.BuildBattlementInfoSingle.RotationType));

        return terrainBlockPowerCableData;
    }


    /// <summary>
    /// Copies the network struct into the scratch object and, under the debug fake-owner flag,
    /// replaces OwnerID. It then validates and converts the result back into nts, so the caller
    /// receives the updated IsBuildingValid flags.
    /// </summary>
    public void CheckBuildBattlementInfoTotalValids(ref NTS_BuildBattlementInfoTotal nts) {

        NTS_BuildBattlementInfoTotal.CopyTo(BuildBattlementInfoTotalSERVERCHECK, nts);

        if (DebugSettings.IS_FAKE_OWNER_ID_BUILD) {
            BuildBattlementInfoTotalSERVERCHECK.OwnerID = DebugSettings.FAKE_OWNER_ID;
        }

        CheckBuildBattlementInfoTotalValids(BuildBattlementInfoTotalSERVERCHECK);

        nts = NTS_BuildBattlementInfoTotal.ConvertFrom(BuildBattlementInfoTotalSERVERCHECK);
    }

    public void CheckBuildBattlementInfoTotalValids(BuildBattlementInfoTotal buildBattlementInfoTotal) {

        // IsBuildingValid is only ever set to false here, never back to true. A flag already false
        // on input stays false.
        for (int i = 0; i < buildBattlementInfoTotal.BuildBattlementInfosSingle.Count; i++) {

            BuildBattlementInfoSingle buildBattlementInfoSingle = buildBattlementInfoTotal.BuildBattlementInfosSingle[i];
            string key = BMF.GetBattlementsKey(buildBattlementInfoSingle.TerrainBlock, buildBattlementInfoSingle.RotationType);

            // Invalid if the key is already placed, if BuildPreManager returns a non-null pending
            // pre-battlement for it, or if the block and neighbour rules fail.
            if (TerrainBlockBattlementDatas.ContainsKey(key) ||
                MainManager.BuildingManager.BuildPreManager.IsContainBuildComponentsPreBattlement(key) != null ||
                !CheckBuildComponentBattlementValid(buildBattlementInfoSingle)) {
                buildBattlementInfoSingle.IsBuildingValid = false;
            }

            // A null block or one outside the border also records MAP_BORDER with BIC. This is
            // separate from the rules above, so both checks can apply to the same entry.
            if (buildBattlementInfoSingle.TerrainBlock == null || TF.IsOutSideBorder(buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex)) {
                BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
                buildBattlementInfoSingle.IsBuildingValid = false;
            }
            // Writes the element back into the list, which matters when BuildBattlementInfoSingle
            // is a value type and the loop variable is a copy.
            buildBattlementInfoTotal.BuildBattlementInfosSingle[i] = buildBattlementInfoSingle;
        }
    }


    /// <summary>
    /// Passes only if the block and its bottom block each have no entry or a battlement entry, and
    /// the bottom block exists and is not active. The bottom block's neighbour in the rotation's
    /// direction must also hold a foundation or pre-foundation with the same OwnerID.
    /// </summary>
    public bool CheckBuildComponentBattlementValid(BuildBattlementInfoSingle buildBattlementInfoSingle) {

        // If terrain block is in use AND is not buildingcomponentbattlement OR is not active
        object ctbe = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<object>(buildBattlementInfoSingle.TerrainBlock);
        if (ctbe != null && !(ctbe is TerrainBlockBattlementObject))
            return false;

        // Without a bottom block there is nothing to stand on or to take a neighbour from, so the
        // check fails here.
        TerrainBlock bottomTerrainBlock = TF.TerrainBlockBottomBlock(buildBattlementInfoSingle.TerrainBlock);
        if (bottomTerrainBlock == null || bottomTerrainBlock.IsActive) {
            return false;
        }

        // If terrain block is in use AND is not buildingcomponentbattlement OR is not active
        ctbe = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<object>(bottomTerrainBlock);
        if (ctbe != null && !(ctbe is TerrainBlockBattlementObject))
            return false;

        // DEG_0 maps to the front, DEG_90 to the right, DEG_180 to the back and DEG_270 to the
        // left of the bottom block. For example, DEG_90 on block B checks the block to the right
        // of the one under B. Any other rotation leaves neighbourTb null for the lookup.
        TerrainBlock neighbourTb = null;
        if (buildBattlementInfoSingle.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0) {
            neighbourTb = TF.TerrainBlockFrontBlock(TF.TerrainBlockBottomBlock(buildBattlementInfoSingle.TerrainBlock));
        } else if (buildBattlementInfoSingle.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90) {
            neighbourTb = TF.TerrainBlockRightBlock(TF.TerrainBlockBottomBlock(buildBattlementInfoSingle.TerrainBlock));
        } else if (buildBattlementInfoSingle.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180) {
            neighbourTb = TF.TerrainBlockBackBlock(TF.TerrainBlockBottomBlock(buildBattlementInfoSingle.TerrainBlock));
        } else if (buildBattlementInfoSingle.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270) {
            neighbourTb = TF.TerrainBlockLeftBlock(TF.TerrainBlockBottomBlock(buildBattlementInfoSingle.TerrainBlock));
        }

        BuildComponentBase neighbourBuildComponentBase = (MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(neighbourTb));
        if (neighbourBuildComponentBase != null) {
            BuildComponentFoundation buildComponentFoundation = neighbourBuildComponentBase as BuildComponentFoundation;
            // The foundation is tested through its implicit bool conversion. The pre-foundation is
            // tested with a type check instead.
            if (buildComponentFoundation || neighbourBuildComponentBase is BuildComponentPreFoundation) {
                // The neighbour must belong to the same owner as the request. With the debug
                // override, this is the fake owner ID set in the ref overload.
                if (neighbourBuildComponentBase.NTIdentity.OwnerID == buildBattlementInfoSingle.OwnerID) {
                    return true;
                }
            }
        }

        return false;
    }


    #endregion

    #region PRIVATE AND PROTECTED METHODS    

    #endregion

    #region COROUTINES

    #endregion

    #region EVENT TRIGGERED METHODS

    #endregion

    #region HELPER AND UTILITY METHODS

    #endregion

    #region GETTERS AND SETTERS 

    #endregion


    /// <summary>
    /// Links one placed battlement to its block. A single instance is shared between the static
    /// dictionary and the database entries of that block and the one below it.
    /// </summary>
    public class TerrainBlockBattlementData {
        public TerrainBlock TerrainBlock;

        public BuildComponentBattlement BuildComponentBattlement;

        public int SearchID = 0;

        public TerrainBlockBattlementData() {

        }

        public void Clear() {
        }
    }
    /// <summary>
    /// Per-block aggregate kept in TerrainBlockInfoDataBase. A block can collect several entries:
    /// battlements of different rotations, and battlements standing on the block above, since each
    /// is also added to its bottom block.
    /// </summary>
    public class TerrainBlockBattlementObject {
        public List<TerrainBlockBattlementData> TerrainBlockBattlementDatas = new List<TerrainBlockBattlementData>();
        public List<BuildComponentPreBattlement> BuildComponentsPreBattlement = new List<BuildComponentPreBattlement>();

        public TerrainBlockBattlementObject() {
        }

        /// <summary>
        /// Both lists must be empty before RemoveBlockEntry drops the database entry for the block.
        /// </summary>
        public bool IsEmpty() {
            return TerrainBlockBattlementDatas.Count == 0 && BuildComponentsPreBattlement.Count == 0;
        }
    }
}
