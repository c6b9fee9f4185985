/*
 * Turns the mouse pointer into player interaction. Each update casts one ray from the camera and
 * rebuilds a hover text in the static InfoMsg. In ROOM mode it also highlights the hovered room
 * with its floor-linked rooms, and in MP_CONTROL mode it positions the multiplayer control banner.
 * Left clicks go through OnFire1Down, which picks one target by a fixed priority and hands it to
 * the mode change manager, or else falls back to zone selection and the right-click handlers.
 * Mode, MpControlMode and MpControlType are shared by these paths: SetMode and SetActive both drop
 * banner mode, and KeyActionQ cycles the banner type. Init has to run first, because SetMode and
 * the update use the Player and room visualiser it assigns.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInteractController : MonoBehaviour {

    /// <summary>
    /// Chooses which per-frame extras run: ROOM enables room highlighting and MP_CONTROL the
    /// banner, while NORMAL makes SetMode hide and clear the room visualiser.
    /// </summary>
    public MODE Mode = MODE.NORMAL;
    /// <summary>
    /// BANNER only has an effect while Mode is MP_CONTROL; SetMode and SetActive reset it to NONE.
    /// </summary>
    public MPCONTROL_MODE MpControlMode = MPCONTROL_MODE.NONE;
    /// <summary>
    /// Every reset in this class passes the current type back unchanged, so the chosen type
    /// survives mode changes; KeyActionQ cycles it.
    /// </summary>
    public MPCONTROL_TYPE MpControlType = MPCONTROL_TYPE.DEFAULT;

    /// <summary>
    /// Assigned only in Init; the raycasts and the final fallbacks of OnFire1Down go through it.
    /// </summary>
    public Player Player {
        get;
        private set;
    }

    [SerializeField]
    private Shader interactShader;

    /// <summary>
    /// Gates room highlighting, OnFire2Down and KeyActionQ; changing it through SetActive also
    /// leaves banner mode.
    /// </summary>
    public bool IsActive;
    /// <summary>
    /// Checked only at the start of OnFire1Down, so a blocked controller still updates hover text
    /// and still reacts to right clicks and Q.
    /// </summary>
    public bool IS_BLOCKED {
        get;
        private set;
    }

    //MP CONTROL
    [SerializeField]
    private Texture2D textureBannerDefault;
    [SerializeField]
    private Texture2D textureBannerAttack;
    [SerializeField]
    private Texture2D textureBannerDefend;

    //ROOM
    //Selection
    public RoomZoneTileChunk RoomZoneTileChunkVisRoom;
    /// <summary>
    /// Static, so the hovered room is shared by all instances. It is rewritten on every update and
    /// is null unless room highlighting ran and found a room. It is also remembered, so the next
    /// update can prefer it over rooms on other floors.
    /// </summary>
    public static Room Room = null;
    /// <summary>
    /// Buffers reused by CreateRoomVisMesh and cleared at its start. The set collects every tile to
    /// draw, and the list first holds the room tiles to expand and later the sorted result.
    /// </summary>
    HashSet<RoomZoneTile> roomZoneTiles = new HashSet<RoomZoneTile>();
    List<RoomZoneTile> roomZoneTilesCheck = new List<RoomZoneTile>();
    /// <summary>
    /// Rooms already visited, which stops the recursion over linked rooms from looping.
    /// </summary>
    HashSet<Room> roomsFound = new HashSet<Room> ();

    /// <summary>
    /// Rebuilt from empty on each update, one newline-terminated line per finding, so it stays
    /// empty when the ray hits nothing.
    /// </summary>
    public static string InfoMsg = string.Empty;

    public enum MODE {
        NORMAL, ROOM, MP_CONTROL
    }

    public enum MPCONTROL_MODE {
        NONE, BANNER
    }

    public enum MPCONTROL_TYPE {
        DEFAULT, ATTACK, DEFEND
    }

    public void Init(Player player) {
        Player = player;
        // Takes the room visualiser from the visualisation manager; SetMode and the room code
        // dereference it, so they need Init to have run.
        RoomZoneTileChunkVisRoom = MainManager.VisualisationManager.RoomZoneTileChunkVisRoom;
    }

	public void SetActive(bool isActive) {
        IsActive = isActive;
        // Changing activity always leaves banner mode, hiding the banner even when isActive is
        // true.
        SetMPControlMode(MPCONTROL_MODE.NONE, MpControlType);
    }

    //BLOCK

    public void SetBlocked(bool isBlocked) {
        IS_BLOCKED = isBlocked;
    }

    //MODE

    public void SetMode(MODE mode) {
        Mode = mode;
        // Any mode change leaves banner mode first, so MP_CONTROL starts without a banner until a
        // caller sets BANNER.
        SetMPControlMode(MPCONTROL_MODE.NONE, MpControlType);
        if(Mode == MODE.NORMAL) {
            RoomZoneTileChunkVisRoom.SetVisible(false);
            // NORMAL hides the room mesh and also clears it; the other modes only make it visible
            // and leave its contents to CreateRoomVisMesh.
            RoomZoneTileChunkVisRoom.SetNull();
        } else {
            RoomZoneTileChunkVisRoom.SetVisible(true);
        }
    }

    //MP CONTROL

    public void SetMPControlMode(MPCONTROL_MODE mpControlMode, MPCONTROL_TYPE mpControlType) {
        MpControlMode = mpControlMode;
        MpControlType = mpControlType;
        if(MpControlMode == MPCONTROL_MODE.BANNER) {
            // Picks the banner texture from the type; each of the three types has its own
            // serialized texture.
            if(MpControlType == MPCONTROL_TYPE.DEFAULT) {
                MainManager.VisualisationManager.VizualizerMPControlPlayer.SetTexture(textureBannerDefault);
            } else if(MpControlType == MPCONTROL_TYPE.ATTACK) {
                MainManager.VisualisationManager.VizualizerMPControlPlayer.SetTexture(textureBannerAttack);
            } else if(MpControlType == MPCONTROL_TYPE.DEFEND) {
                MainManager.VisualisationManager.VizualizerMPControlPlayer.SetTexture(textureBannerDefend);
            }
            MainManager.VisualisationManager.VizualizerMPControlPlayer.SetVisible(true);
            // Re-initialises the construction info panel as the control panel, including the key
            // hint for switching the type with Q.
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitMPControl(LanguageManager.GetEntry("ui_main_action_terraininfo_mpcontrol_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, new string[] { TKeySpriteDecoder.Q_TO_SWITCH_MPCONTROLMODE });
        } else {
            // Leaving banner mode only hides the visualiser; its texture stays until the next
            // switch to BANNER.
            MainManager.VisualisationManager.VizualizerMPControlPlayer.SetVisible(false);
        }
        // Runs in both branches, so the panel buttons always mirror the current mode and type.
        MainManager.UIManager.UIMPControlPanelScript.SetMPControlTypeButtonSelected(MpControlMode, MpControlType);
    }

    //UPDATE

    public void UpdatePlayerInteractController() {
	    RaycastHit rayCastHit;
        // One ray from the mouse serves the hover text, the room detection and the banner sections
        // below.
        Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);

        InfoMsg = string.Empty; ;
        // The room and banner sections below need different modes and never run together, so the
        // banner can reuse this hit.
        bool rayCastSceneHit = Player.RayCastScene(ray, out rayCastHit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT);
        if(rayCastSceneHit == true) {
            ItemContainer itemContainer = ItemHitListener.IsHitItemContainer(rayCastHit);
            StatusController statusController = StatusController.IsHitStatusController(rayCastHit);
            // The block is resolved in order: a hit on a terrain chunk, else the block holding the
            // hit item container, else a block found through the hit collider.
            TerrainBlock terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(rayCastHit);
            if(terrainBlock == null && itemContainer != null) {
                terrainBlock = itemContainer.TerrainBlock;
            } else if(terrainBlock == null) {
                terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockInCollider(rayCastHit);
            }
            if(terrainBlock != null) {
                // A block with no type info gets a log line instead of its title line; the plant
                // and grass lines are still added.
                if (terrainBlock.TerrainBlockTypeInfo == null) {
                    Log.Writeln("wrong??? " + terrainBlock.TerrainBlockIndex);
                } else {
                    InfoMsg += LanguageManager.GetEntry("ui_main_action_terraininfo_information_msg_block") + " " + terrainBlock.TerrainBlockIndex + " " + terrainBlock.TerrainBlockTypeInfo.Title + "\n";
                }
                TerrainPlant terrainPlant = TerrainPlantManager.GetTerrainPlantOnTerrainBlock(terrainBlock);
                TerrainGrass terrainGrass = TerrainGrassManager.GetTerrainGrassOnTerrainBlock(terrainBlock);
                if(terrainPlant != null) {
                    // Timers are shown as a percentage with one decimal: a GetValue01 of 0.4567
                    // gives 45.67, printed as 45.7%.
                    InfoMsg += terrainPlant.ItemTerrainPlant.PSIItem.Title + " (" + (terrainPlant.NTTimerExpire.GetValue01() * 100f).ToString("0.0") + "%)\n";
                }
                if(terrainGrass != null) {
                    InfoMsg += terrainGrass.ItemTerrainGrass.PSIItem.Title + "\n";
                }
            }
            // Construction sites show their progress, while finished build components show only
            // their title; both come from the same hit.
            BuildComponentPre buildComponentPre = BuildComponentPre.IsHitBuildComponentPre(rayCastHit);
            BuildComponent buildComponent = StatusController.IsHitBuildComponent(rayCastHit);
            if(buildComponentPre != null) {
                InfoMsg += buildComponentPre.ItemBuildComponent.PSIItem.Title + " (" + (100f * buildComponentPre.NTProgressController.GetProgressValue01()).ToString("0.0") + "%)\n";
            }
            if(buildComponent != null) {
                InfoMsg += buildComponent.ItemBuildComponent.PSIItem.Title + "\n";
            }
            // A status controller may carry several of these components, and each one present adds
            // its own line.
            if(statusController != null) {
                if(statusController.GetComponent<Npc>() != null) {
                    InfoMsg += statusController.GetComponent<Npc>().CreatureControlInfo.FirstName + "\n";
                }
                if(statusController.GetComponent<Animal>() != null) {
                    InfoMsg += statusController.GetComponent<Animal>().CreatureControlInfo.FirstName + "\n";
                }
                if(statusController.GetComponent<TerrainTree>() != null) {
                    InfoMsg += statusController.GetComponent<TerrainTree>().ItemTerrainTree.PSIItem.Title + " (" + (statusController.GetComponent<TerrainTree>().NTTimerExpire.GetValue01() * 100f).ToString("0.0") + "%)\n";
                }
            }
            // Item and zone lines come last and are looked up from the resolved block rather than
            // from the raycast hit.
            ItemContainer itemContainerFound = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(terrainBlock);
            if(itemContainerFound != null) {
                InfoMsg += LanguageManager.GetEntry("ui_main_action_terraininfo_information_msg_item") + " " + itemContainerFound.ItemSlot.ItemUnit.Item.PSIItem.Title + " (" + itemContainerFound.ItemSlot.ItemUnit.Count + ")\n";
            }
            TerrainZone terrainZone = MainManager.TerrainZoneManager.GetTerrainZoneOnTerrainBlock(terrainBlock);
            if(terrainZone != null) {
                InfoMsg += LanguageManager.GetEntry("ui_main_action_terraininfo_information_msg_zone") + " " + terrainZone.Name + "\n";
            }
        }

        //ROOM
        if(MainManager.UIManager.UIRoomInfoPanelScript.IsActive() && Mode == MODE.ROOM && IsActive == true) {
             TerrainBlock terrainBlock = Player.RayCastSceneRoomDetection(ray, out rayCastHit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT);
             // A direct hit is tried first; the neighbour search below runs only if it finds no
             // room and a block was hit.
             Room room = MainManager.BuildingManager.BuildRoomManager.TryGetRoomAtTerrainBlock(TF.TerrainBlockTopBlock(terrainBlock));
            bool gotRoom = false;
            if(room == null && terrainBlock != null) {
                // Candidate blocks ordered by nearness to the hit point; both passes below walk
                // this same order.
                List<TerrainBlock> terrainBlocks = TF.GetNearestTerrainBlockToTerrainBlockInOrderSL(rayCastHit.point, terrainBlock);

                //CHECK IF NEAR ROOM ON SAME LEVEL
                if(Room != null) {
                    // First pass accepts only the previously selected room. If none of the blocks
                    // belongs to it, room ends as some other lookup result, but gotRoom stays
                    // false and the second pass overwrites it.
                    foreach(TerrainBlock tBlock in terrainBlocks) {
                        room = MainManager.BuildingManager.BuildRoomManager.TryGetRoomAtTerrainBlock(TF.TerrainBlockTopBlock(tBlock));
                        if(room == Room) { //to prevent floor jumping, this uses near tiles from selection from prev. used near tile room
                            gotRoom = true;
                            break;
                        }
                    }
                }

                //NORMAL
                if(!gotRoom) {
                    // Second pass takes the nearest block that has any room. If none has one, room
                    // stays null, which clears Room and the mesh below.
                    foreach(TerrainBlock tBlock in terrainBlocks) {
                        room = MainManager.BuildingManager.BuildRoomManager.TryGetRoomAtTerrainBlock(TF.TerrainBlockTopBlock(tBlock));
                        if(room != null) {
                            break;
                        }
                    }
                }
            }
            // Storing the result in the static Room makes it the preferred candidate in the next
            // update's first pass.
            Room = room;
            // Rebuilds the room mesh on every update in this mode, or clears it when room is null.
            CreateRoomVisMesh();
        } else { //!IsActive etc.
            Room = null;
        }

        //MP_CONTROL
        if (Mode == MODE.MP_CONTROL && MpControlMode == MPCONTROL_MODE.BANNER) {
            // The banner is fully opaque when SyncTimerCDNextMPControl.Check() returns true and at
            // 0.4 alpha otherwise.
            MainManager.VisualisationManager.VizualizerMPControlPlayer.SetAlpha(AIPlayerStateManager.SyncTimerCDNextMPControl.Check() ? 1f : 0.4f, 0f);
            // Only a scene hit moves the banner; otherwise it stays where it was last placed.
            if (rayCastSceneHit) {
                MainManager.VisualisationManager.VizualizerMPControlPlayer.SetVisible(true);
                MainManager.VisualisationManager.VizualizerMPControlPlayer.transform.position = rayCastHit.point;
            }
        }
    }

    //LEFT-CLICK

    public void OnFire1Down() {
        // Blocked clicks are dropped before any raycast.
        if(IS_BLOCKED == true) {
            return;
        }
        Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);

        // Uses the full interaction mask and keeps every hit: index 0 picks the target, and index
        // 1 lets a click on an already selected object reach what lies behind it.
        List<RaycastHit> rayCastMultiHit = Player.RayCastMultiScene(ray, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT_FULL);
        // In banner mode a click only sends a ping at the first hit with the current type. It
        // returns even when nothing was hit, so no selection happens.
        if (Mode == MODE.MP_CONTROL && MpControlMode == MPCONTROL_MODE.BANNER) {
            if(rayCastMultiHit.Count > 0) {
                AIPlayerStateManager.NTTrySendMPControlPingClient(rayCastMultiHit[0].point, MpControlType);
            }
            return;
        }
        if(rayCastMultiHit.Count == 0) {
            return;
        }
        RaycastHit rayCastHit = rayCastMultiHit[0];
        // From here the first matching target wins, in this order: item container, debug
        // lightning, creature, build component, construction site, plant, rock, tree, transparent
        // tree mesh, and finally zone selection.
        ItemContainer itemContainer = ItemHitListener.IsHitItemContainer(rayCastHit);
        if (itemContainer != null) {
            AudioKeys.Play("aui_ingame_select_colonist");
            MainManager.ModeChangeManager.SetModeItemInfo(itemContainer);
            MainManager.UIManager.UIIconsOverviewPanel.SetBuildComponentItemConstainerSelected(itemContainer);
            return;
        }
        TerrainBlock terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(rayCastHit);
        StatusController statusController = StatusController.IsHitStatusController(rayCastHit);
        BuildComponent statusControllerBuildComponent = null;
        // For a build component status controller, the referenced object is taken as the build
        // component for the replace-job check and the type list below.
        if(statusController as BuildComponentStatusController) {
            statusControllerBuildComponent = (BuildComponent)statusController.ReferencedObject;
        }

        // Unlike the hover text there is no item container fallback here, because a hit item
        // container has already returned.
        if(terrainBlock == null) {
            terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockInCollider(rayCastHit);
        }

        // With this debug setting the click strikes the hit object and block instead of selecting
        // anything, and nothing else in the click runs.
        if(DebugSettings.IS_LIGHTNINGSTRIKE_ONMOUSEHIT) {
            if(statusController != null) {
                AIEventManager.SpawnLightingStrikeOnObjectServer(statusController.ReferencedObject);
            }
            if(terrainBlock != null) {
                AIEventManager.SpawnLightingStrikeOnObjectServer(terrainBlock);
            }
            return;
        }

        if(statusController != null && statusController.ReferencedObject is Creature) {
            // With left Ctrl held, the creature goes to the squad menu instead of the action
            // panel, and the sound plays only if that mode switch succeeds.
            if (MainInputManager.IS_LCTRL_PRESSED) {
                if (MainManager.ModeChangeManager.TrySetModeSquadMenu(statusController.ReferencedObject as Creature)) {
                    AudioKeys.Play("aui_ingame_select_colonist");
                }
                return;
            }
            if(statusController.ReferencedObject is Npc) {
                AudioKeys.Play("aui_ingame_select_colonist");
            } else if(statusController.ReferencedObject is Animal) {
                AudioKeys.Play("aui_ingame_select_colonist");
            }
            // Every creature opens the action panel, but only Npc and Animal get the selection
            // sound.
            MainManager.ModeChangeManager.SetModeCreatureAction(statusController.GetComponent<Creature>(), UINpcActionPanelScript.BUTTON_TYPE.NULL);
            return;
        }

        // Skipped in DESTROY build mode, so such clicks fall through to the later checks.
        if(statusControllerBuildComponent != null && Player.PlayerBuildController.Mode != PlayerBuildController.MODE.DESTROY) {
            TerrainJobReplaceBuildComponent terrainJobReplace = TerrainJobManager.CheckIfTerrainJobReplaceBuildComponentAlreadyExists(statusControllerBuildComponent);
            if(terrainJobReplace != null) {
                // If this job is already shown in the info panel and something lies behind it, the
                // click tries to select the zone of the component's block. If that fails, the job
                // info is opened again.
                if(terrainJobReplace == MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.terrainJob && rayCastMultiHit.Count > 1) {
                    if(Player.PlayerZoneController.TrySetTerrainZoneSelectedFromTerrainBlock(terrainJobReplace.BuildComponent.TerrainBlock)) {
                        return;
                    }
                }
                AudioKeys.Play("aui_ingame_select_colonist");
                MainManager.ModeChangeManager.SetModeTerrainJobReplaceBuildComponentInfo(terrainJobReplace);
                return;
            }
            // Door and Window are tested with as, so their subclasses match too; every other entry
            // compares the exact type, so subclasses of those do not. Components of an unlisted
            // type fall through to the next checks.
            if(statusControllerBuildComponent.GetType() == typeof(BuildComponentCraft) ||
                   statusControllerBuildComponent as BuildComponentDoor ||
                   statusControllerBuildComponent as BuildComponentWindow ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentBed) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentPowerGenerator) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentPowerStorage) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentTurret) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentLightningProtector) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentPumpJack) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentTurret) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentScience) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentPowerSolarGenerator) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentPowerWindTurbine) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentPowerSwitch) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentTestTarget) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentVentilation) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentCooling) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentResourceScanner) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentArtillery) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentGrave) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentWeatherForecastMachine) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentTable) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentClothes) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentBeautification) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentPowerCableMPConnector) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentSprinkler) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentColonyStone) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentResourceBurner) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentReactorComponent) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentDisposal) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentNest) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentNoticeBoard) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentEntertainment) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentOnWall) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentGatheringPoint) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentInteraction) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentRadioComponent) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentSpaceProgram) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentFeeder) ||
                   statusControllerBuildComponent.GetType() == typeof(BuildComponentAnimalCage)
            ) {
                AudioKeys.Play("aui_ingame_select_colonist");
                MainManager.ModeChangeManager.SetModeBuildComponent(statusControllerBuildComponent);
                return;
            }
        }

        BuildComponentPre buildComponentPre = BuildComponentPre.IsHitBuildComponentPre(rayCastHit);
        if (buildComponentPre != null) {
            // Same repeat-click rule as for replace jobs: clicking the construction site that is
            // already current passes the block of the second hit to zone selection.
            if(buildComponentPre == MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPre && rayCastMultiHit.Count > 1) {
                if(Player.PlayerZoneController.TrySetTerrainZoneSelectedFromTerrainBlock(MainManager.TerrainManager.IsHitTerrainBlockOnChunk(rayCastMultiHit[1]))) {
                    return;
                }
            }
            AudioKeys.Play("aui_ingame_select_colonist");
            MainManager.ModeChangeManager.SetModeBuildComponentPreInfo(buildComponentPre);
            return;
        }

        // Plant, rock and tree controllers each open their own info mode, and the sound plays
        // after the mode switch.
        if(statusController is TerrainPlantStatusController) {
            MainManager.ModeChangeManager.SetModeTerrainPlantInfo(((TerrainPlantStatusController)statusController).TerrainPlant);
            AudioKeys.Play("aui_ingame_select_colonist");
            return;
        }
        if(statusController is TerrainRockStatusController) {
            MainManager.ModeChangeManager.SetModeTerrainRockInfo(((TerrainRockStatusController)statusController).TerrainRock);
            AudioKeys.Play("aui_ingame_select_colonist");
            return;
        }
        if(statusController is TerrainTreeStatusController) {
            MainManager.ModeChangeManager.SetModeTerrainTreeInfo(((TerrainTreeStatusController)statusController).TerrainTree);
            AudioKeys.Play("aui_ingame_select_colonist");
            return;
        }
        // Trees can also be hit through their transparent mesh, which is tried only after the
        // status controllers.
        TerrainTreeTransparentMesh terrainTreeTranparentMeshHit = TerrainTreeTransparentMesh.TryHitTerrainTreeTransparentMesh(rayCastHit);
        if(terrainTreeTranparentMeshHit != null && terrainTreeTranparentMeshHit.TerrainTree != null) {
            MainManager.ModeChangeManager.SetModeTerrainTreeInfo(terrainTreeTranparentMeshHit.TerrainTree);
            AudioKeys.Play("aui_ingame_select_colonist");
            return;
        }
        // Nothing else matched: the click tries to select the zone of the block, then runs the
        // right-click handlers of this controller and two others.
        if(terrainBlock != null) {
            Player.PlayerZoneController.TrySetTerrainZoneSelectedFromTerrainBlock(terrainBlock);
        }
        Player.PlayerInteractController.OnFire2Down();
        Player.PlayerClothesController.OnFire2Down();
        Player.PlayerBuildComponentController.OnFire2Down();
    }

    //ROOM
    private static System.Comparison<RoomZoneTile> blc;

    /// <summary>
    /// Draws the current Room, every room linked to it on the same floor, and a one-tile ring of
    /// neighbouring room tiles, or clears the visualiser when Room is null.
    /// </summary>
    private void CreateRoomVisMesh() {
        if(Room != null) {
            roomZoneTiles.Clear();
            roomZoneTilesCheck.Clear();
            roomsFound.Clear();
            AddRoomZoneTilesStart(Room);
            // CreateRoomVisMesh2 only adds to the set, never to the list being iterated, so this
            // foreach stays valid.
            foreach(RoomZoneTile roomZoneTile in roomZoneTilesCheck) {
                CreateRoomVisMesh2(roomZoneTile);
            }
            RoomZoneTileChunkVisRoom.RoomZoneTilesDict.Clear();
            // The list is reused here to hold the final tiles copied from the set.
            roomZoneTilesCheck.Clear();
            foreach(RoomZoneTile rzt in roomZoneTiles) {
                roomZoneTilesCheck.Add(rzt);
            }
            // Sorts by ascending y of the block index, so the dictionary receives lower tiles
            // first; List.Sort is not stable, so tiles with equal y keep no fixed order.
            roomZoneTilesCheck.Sort((x, y) => { return x.TerrainBlock.TerrainBlockIndex.y.CompareTo(y.TerrainBlock.TerrainBlockIndex.y); });
            foreach(RoomZoneTile roomZoneTile in roomZoneTilesCheck) {
                // Dictionary.Add throws on a duplicate key, so this needs each tile in the set to
                // have its own terrain block.
                RoomZoneTileChunkVisRoom.RoomZoneTilesDict.Add(roomZoneTile.TerrainBlock, roomZoneTile);
            }

            RoomZoneTileChunkVisRoom.CreateMesh();
        } else {
            RoomZoneTileChunkVisRoom.SetNull();
        }
    }

    private void AddRoomZoneTilesStart(Room room) {
        // Marks the start room as found before recursing, so a link back to it is not followed.
        roomsFound.Add(room);
        AddRoomZoneTiles(room);
    }

    /// <summary>
    /// Depth-first walk over MultiLinkedRoomsFloor, with each room entered once. For example, if A
    /// links to B and B links back to A, A's tiles are added, then B's, and the walk stops at A.
    /// </summary>
    private void AddRoomZoneTiles(Room room) {
        foreach(RoomZoneTile rzt in room.RoomZoneTiles) {
            roomZoneTiles.Add(rzt);
            roomZoneTilesCheck.Add(rzt);
        }
        foreach(Room linkedRoom in room.MultiLinkedRoomsFloor) {
            if(roomsFound.Contains(linkedRoom) == false) {
                roomsFound.Add(linkedRoom);
                AddRoomZoneTiles(linkedRoom);
            }
        }
    }

    /// <summary>
    /// Adds the tiles of the eight surrounding blocks wherever BuildStructure has a room tile, even
    /// if that tile belongs to a room outside the linked group; this forms the outline ring.
    /// </summary>
    private void CreateRoomVisMesh2(RoomZoneTile r) {
        RoomZoneTile rrZ = MainManager.BuildingManager.BuildRoomManager.BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockRightBlock(r.TerrainBlock));
        RoomZoneTile llZ = MainManager.BuildingManager.BuildRoomManager.BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockLeftBlock(r.TerrainBlock));
        RoomZoneTile frZ = MainManager.BuildingManager.BuildRoomManager.BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockFrontBlock(r.TerrainBlock));
        RoomZoneTile bkZ = MainManager.BuildingManager.BuildRoomManager.BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockBackBlock(r.TerrainBlock));
        RoomZoneTile rfZ = MainManager.BuildingManager.BuildRoomManager.BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockRightFrontBlock(r.TerrainBlock));
        RoomZoneTile rpZ = MainManager.BuildingManager.BuildRoomManager.BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockRightBackBlock(r.TerrainBlock));
        RoomZoneTile lfZ = MainManager.BuildingManager.BuildRoomManager.BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockLeftFrontBlock(r.TerrainBlock));
        RoomZoneTile lpZ = MainManager.BuildingManager.BuildRoomManager.BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockLeftBackBlock(r.TerrainBlock));

        AddTile(rrZ);
        AddTile(llZ);
        AddTile(frZ);
        AddTile(bkZ);
        AddTile(rfZ);
        AddTile(rpZ);
        AddTile(lfZ);
        AddTile(lpZ);
    }

    /// <summary>
    /// Null is passed in when a neighbour block has no room tile. Such a null is skipped, so only
    /// real tiles reach the set.
    /// </summary>
    private void AddTile(RoomZoneTile r) {
        if(r != null && roomZoneTiles.Contains(r) == false) {
            roomZoneTiles.Add(r);
        }
    }

    //OnFire2

    public void OnFire2Down() {
        // An inactive controller ignores right clicks.
        if (IsActive) {
            // In banner mode the first right click only leaves banner mode and clears the info
            // panel, staying in MP_CONTROL; a second right click then resets fully.
            if (MpControlMode == MPCONTROL_MODE.BANNER) {
                SetMPControlMode(MPCONTROL_MODE.NONE, MpControlType);
                MainManager.UIManager.UIContructionInfoPanelScript.SetNull();
            } else {
                if (MainManager.MainPlayer != null) {
                    // Returns to NORMAL, which also hides and clears the room mesh. This is
                    // skipped when there is no main player, but the mode change manager is reset
                    // either way.
                    SetMode(MODE.NORMAL);
                    SetMPControlMode(MPCONTROL_MODE.NONE, MpControlType);
                }
                MainManager.ModeChangeManager.SetModeNull();
            }
        }
    }

    //Key
    public void KeyActionQ() {
        // Q only works while active, in MP_CONTROL, and with a banner mode set.
        if (!IsActive || Mode != MODE.MP_CONTROL || MpControlMode == MPCONTROL_MODE.NONE) {
            return;
        }
        // Cycles DEFAULT to ATTACK to DEFEND and back to DEFAULT.
        if (MpControlType == MPCONTROL_TYPE.DEFAULT) {
            MpControlType = MPCONTROL_TYPE.ATTACK;
        } else if (MpControlType == MPCONTROL_TYPE.ATTACK) {
            MpControlType = MPCONTROL_TYPE.DEFEND;
        } else if (MpControlType == MPCONTROL_TYPE.DEFEND) {
            MpControlType = MPCONTROL_TYPE.DEFAULT;
        }
        // Reapplies banner mode so the texture and panel buttons follow the new type.
        SetMPControlMode(MPCONTROL_MODE.BANNER, MpControlType);
    }
}
