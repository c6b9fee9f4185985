/// <summary>
/// Drives the player's terrain-zone tool. It turns mouse raycasts onto terrain blocks into a
/// rectangular selection, previews it each frame and, when the button is released, sends it to the
/// network layer to create, extend or remove an items, plants or trade zone. SetMode resets the
/// shared press state on Player.PressPlaneController and gives BuildTerrainZoneInfoTotal its zone
/// type. OnFire1Down fixes the start block and a drag plane, OnFire1Pressed moves the end block,
/// UpdatePlayerZoneController rebuilds the preview from both, and OnFire1Up submits and clears it.
/// Selecting a block or right-clicking switches the zone menu between create and edit modes.
/// </summary>
public class PlayerTerrainZoneController : UnityEngine.MonoBehaviour {
    public static int MAX_ZONE_SIZE = 10;
    /// <summary>
    /// What the next release will do. UpdatePlayerZoneController picks it every frame: REMOVE while
    /// X is held, EXTEND when the start block already lies in a zone of the current type, otherwise
    /// CREATE.
    /// </summary>
    public enum CREATE_MODE {
        NULL,
        CREATE,
        EXTEND,
        REMOVE
    }
    /// <summary>
    /// The CREATE_* modes run the drag-and-preview path. The EDIT_* modes are set when an existing
    /// zone is selected. NULL means the tool is active but nothing has been chosen.
    /// </summary>
    public enum MODE {
        NULL,
        CREATE_TERRAINZONE_ITEMS,
        EDIT_TERRAINZONE_ITEMS,
        CREATE_TERRAINZONE_PLANTS,
        EDIT_TERRAINZONE_PLANTS,
        CREATE_TERRAINZONE_TRADE,
        EDIT_TERRAINZONE_TRADE
    }
    /// <summary>
    /// Set by TrySetTerrainZoneSelectedFromTerrainBlock. At most one of the two typed fields below
    /// mirrors it, and the other is left null.
    /// </summary>
    public TerrainZone CurrentTerrainZone;
    public TerrainZoneItems CurrentTerrainZoneItems;
    public TerrainZonePlants CurrentTerrainZonePlants;
    /// <summary>
    /// When false, the per-frame update and every input handler return at once.
    /// </summary>
    public bool IsActive;
    public PlayerTerrainZoneController.MODE Mode;
    /// <summary>
    /// One preview buffer reused across drags. It is cleared after each submit rather than
    /// replaced.
    /// </summary>
    public BuildTerrainZoneInfoTotal BuildTerrainZoneInfoTotal = new BuildTerrainZoneInfoTotal();
    public Player Player {
        get;
        private set;
    }
    /// <summary>
    /// Must be called before SetActive or SetMode, because both dereference Player.
    /// </summary>
    public void Init(Player player) {
        this.Player = player;
        this.BuildTerrainZoneInfoTotal.Init();
    }
    public void UpdatePlayerZoneController() {
        if (!this.IsActive) {
            return;
        }
        // Preview UI and grass cutting are reset at the start of every active frame. This means
        // nothing from the previous frame lingers when the mode is not a create mode.
        BIC.Clear();
        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(false);
        TerrainGrassManager.SetGrassCutCoordsNull();
        if (Mode == MODE.CREATE_TERRAINZONE_ITEMS || Mode == MODE.CREATE_TERRAINZONE_PLANTS || Mode == MODE.CREATE_TERRAINZONE_TRADE) {
            UnityEngine.Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
            UnityEngine.RaycastHit hit;
            hit = new UnityEngine.RaycastHit();
            // While no drag is in progress, the hovered block becomes both start and end, so the
            // preview covers a single block under the cursor. During a drag this is skipped, and
            // OnFire1Pressed owns the end block.
            if (!this.Player.PressPlaneController.IsPressingValidJobFire1 && Player.RayCastScene(ray, out hit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_BUILD_CREATE)) {
                TerrainBlock tb1 = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit);
                if (tb1 == null) {
                    // A chunk hit is tried first, and the collider lookup is only a fallback.
                    tb1 = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hit);
                }
                if (tb1 != null) {
                    this.Player.PressPlaneController.TerrainBlockStart = tb1;
                    this.Player.PressPlaneController.TerrainBlockEnd = tb1;
                }
            }
            // Item zones share slots with trade zones, so a zone of another type is dropped.
            // Dragging an items zone over a trade zone therefore counts as CREATE rather than
            // EXTEND.
            if (Mode == MODE.CREATE_TERRAINZONE_ITEMS) {
                TerrainZoneItemSlot tzSlot = MainManager.TerrainZoneManager.GetTerrainZoneItemSlotOnTerrainBlock(this.Player.PressPlaneController.TerrainBlockStart);
                TerrainZoneItems tz = (tzSlot == null) ? null : tzSlot.TerrainZoneItem;
                if (tz != null && tz.Type != TerrainZone.TYPE.ITEMS) {
                    tz = null;
                }
                // -1 means there is no matching zone under the start block, and the branch below
                // then selects CREATE.
                this.BuildTerrainZoneInfoTotal.NTIdentityIDTerrainZone = ((!(tz == null)) ? tz.NTIdentity.ID : -1);
                // Holding X overrides both create and extend, whatever lies under the start block.
                if (MainInputManager.IS_X_PRESSED) {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainZoneItemRemove);
                    this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.REMOVE);
                } else if (this.BuildTerrainZoneInfoTotal.NTIdentityIDTerrainZone != -1) {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainZoneItemExtend);
                    this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.EXTEND);
                } else {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainZoneItem);
                    this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.CREATE);
                }
            }
            if (Mode == MODE.CREATE_TERRAINZONE_PLANTS) {
                // Plant slots are looked up separately, so no type filter is applied here.
                TerrainZonePlantSlot tzSlot = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(this.Player.PressPlaneController.TerrainBlockStart);
                TerrainZonePlants tz = (tzSlot == null) ? null : tzSlot.TerrainZonePlants;
                this.BuildTerrainZoneInfoTotal.NTIdentityIDTerrainZone = ((!(tz == null)) ? tz.NTIdentity.ID : -1);
                if (MainInputManager.IS_X_PRESSED) {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainZonePlantRemove);
                    this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.REMOVE);
                } else if (this.BuildTerrainZoneInfoTotal.NTIdentityIDTerrainZone != -1) {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainZonePlantExtend);
                    this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.EXTEND);
                } else {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainZonePlant);
                    this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.CREATE);
                }
            }
            if (Mode == MODE.CREATE_TERRAINZONE_TRADE) {
                // Same slot lookup as for items, but anything other than a trade zone is filtered
                // out.
                TerrainZoneItemSlot tzSlot = MainManager.TerrainZoneManager.GetTerrainZoneItemSlotOnTerrainBlock(this.Player.PressPlaneController.TerrainBlockStart);
                TerrainZoneItems tz = (tzSlot == null) ? null : tzSlot.TerrainZoneItem;
                if (tz != null && tz.Type != TerrainZone.TYPE.TRADE) {
                    tz = null;
                }
                this.BuildTerrainZoneInfoTotal.NTIdentityIDTerrainZone = ((!(tz == null)) ? tz.NTIdentity.ID : -1);
                if (MainInputManager.IS_X_PRESSED) {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainZoneTradeRemove);
                    this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.REMOVE);
                } else if (this.BuildTerrainZoneInfoTotal.NTIdentityIDTerrainZone != -1) {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainZoneTradeExtend);
                    this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.EXTEND);
                } else {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainZoneTrade);
                    this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.CREATE);
                }
            }
            // The order matters: the area comes from start and end, then per-block infos from the
            // area, then the manager validates them. Mesh, grass cut and message are built from
            // the validated result.
            this.BuildTerrainZoneInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
            this.BuildTerrainZoneInfoTotal.RecalculateBuildTerrainZoneInfoSingle();
            MainManager.TerrainZoneManager.CheckBuildTerrainZoneInfoTotal(this.BuildTerrainZoneInfoTotal);
            this.BuildTerrainZoneInfoTotal.CreateMesh();
            TerrainGrassManager.SetGrassCutCoords(this.Player.PressPlaneController.TerrainBlockStart, this.BuildTerrainZoneInfoTotal.Area);
            this.BuildTerrainZoneInfoTotal.CreateInfoMsg(true);
            if (this.Player.PressPlaneController.TerrainBlockStart != null) {
                // The pre-build panel is shown only when the block found from the start index plus
                // the area-based offset exists and is not the start block itself.
                TerrainBlock tb = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.BuildTerrainZoneInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP));
                if (tb != null && tb != this.Player.PressPlaneController.TerrainBlockStart) {
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(tb, this.BuildTerrainZoneInfoTotal.Area);
                }
            }
        }
    }
    /// <summary>
    /// Always resets the mode to NULL, so toggling the tool drops any drag, highlight and preview.
    /// </summary>
    public void SetActive(bool isActive) {
        this.IsActive = isActive;
        this.SetMode(MODE.NULL);
    }
    /// <summary>
    /// Clears start and end, deselects all zones and empties the buffer before applying the new
    /// mode. Only the create modes set a zone Type, call ReInit(CREATE) and block player
    /// interaction. Other modes leave the buffer at NULL and do not unblock interaction here.
    /// </summary>
    public void SetMode(PlayerTerrainZoneController.MODE mode) {
        this.Mode = mode;
        this.Player.PressPlaneController.TerrainBlockStart = null;
        this.Player.PressPlaneController.TerrainBlockEnd = null;
        MainManager.TerrainZoneManager.SetAllTerrainZonesSelectedFalse();
        this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.NULL);
        this.BuildTerrainZoneInfoTotal.Clear();
        if (Mode == MODE.CREATE_TERRAINZONE_ITEMS) {
            this.BuildTerrainZoneInfoTotal.Type = TerrainZone.TYPE.ITEMS;
            this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.CREATE);
            this.Player.PlayerInteractController.SetBlocked(true);
        } else if (Mode == MODE.CREATE_TERRAINZONE_PLANTS) {
            this.BuildTerrainZoneInfoTotal.Type = TerrainZone.TYPE.PLANTS;
            this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.CREATE);
            this.Player.PlayerInteractController.SetBlocked(true);
        } else if (Mode == MODE.CREATE_TERRAINZONE_TRADE) {
            this.BuildTerrainZoneInfoTotal.Type = TerrainZone.TYPE.TRADE;
            this.BuildTerrainZoneInfoTotal.ReInit(CREATE_MODE.CREATE);
            this.Player.PlayerInteractController.SetBlocked(true);
        }
    }
    /// <summary>
    /// Begins a drag, but only when the ray hits a terrain block while a create mode is active.
    /// </summary>
    public void OnFire1Down() {
        if (!this.IsActive) {
            return;
        }
        UnityEngine.RaycastHit hitInfo;
        UnityEngine.Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
        if (Player.RayCastScene(ray, out hitInfo, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_BUILD_CREATE)) {
            TerrainBlock tb1 = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hitInfo);
            if (tb1 == null) {
                tb1 = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hitInfo);
            }
            if (tb1 != null) {
                if (Mode == MODE.CREATE_TERRAINZONE_ITEMS || Mode == MODE.CREATE_TERRAINZONE_PLANTS || Mode == MODE.CREATE_TERRAINZONE_TRADE) {
                    this.Player.PressPlaneController.TerrainBlockStart = tb1;
                    // The plane faces up and passes through the top middle of the start block.
                    // Later drag positions are projected onto that height, so the end block stays
                    // on the start block's level.
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(UnityEngine.Vector3.up, TF.GetTerrainBlockGlobalTopMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart) - UnityEngine.Vector3.up * 0f);
                    // Setting this flag stops UpdatePlayerZoneController from overwriting start
                    // and end with the hovered block while the button is held.
                    this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
                }
            }
        }
    }
    /// <summary>
    /// Runs while the button is held. It raycasts against the drag plane instead of the scene, so
    /// the cursor still maps to a block over empty space. If the ray misses the plane, the end
    /// block keeps its last value.
    /// </summary>
    public void OnFire1Pressed() {
        if (!this.IsActive) {
            return;
        }
        if (Mode == MODE.CREATE_TERRAINZONE_ITEMS || Mode == MODE.CREATE_TERRAINZONE_PLANTS || Mode == MODE.CREATE_TERRAINZONE_TRADE) {
            float enter = 0f;
            UnityEngine.Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
            if (this.Player.PressPlaneController.PlaneTerrainArea.Raycast(ray, out enter)) {
                this.Player.PressPlaneController.TerrainBlockEnd = TF.GetTerrainBlockByGlobalPosition(ray.GetPoint(enter));
            }
        }
    }
    /// <summary>
    /// Submits the buffer whatever its validity; the sound only plays when at least one block is
    /// valid. The press flag is reset outside the mode check, so it clears even if the mode changed
    /// mid-drag.
    /// </summary>
    public void OnFire1Up() {
        if (!this.IsActive) {
            return;
        }
        if (Mode == MODE.CREATE_TERRAINZONE_ITEMS || Mode == MODE.CREATE_TERRAINZONE_PLANTS || Mode == MODE.CREATE_TERRAINZONE_TRADE) {
            this.TryPlaySound(this.BuildTerrainZoneInfoTotal.IsAnyValid());
            // Sent before Clear, because Clear empties the buffer being sent.
            MainManager.NetworkMainManager.NetworkTerrainZoneManager.SendBuildTerrainZoneClient(this.BuildTerrainZoneInfoTotal);
            this.BuildTerrainZoneInfoTotal.Clear();
            MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(false);
            TerrainGrassManager.SetGrassCutCoordsNull();
        }
        this.Player.PressPlaneController.IsPressingValidJobFire1 = false;
    }
    /// <summary>
    /// Nothing plays when isValid is false. Otherwise the X state and the mode choose the branch.
    /// </summary>
    private void TryPlaySound(bool isValid) {
        if (isValid) {
            if (!MainInputManager.IS_X_PRESSED) {
                if (Mode == MODE.CREATE_TERRAINZONE_ITEMS) {
                    AudioKeys.Play("aui_ingame_addterrainzone_item");
                } else if (Mode == MODE.CREATE_TERRAINZONE_PLANTS) {
                    AudioKeys.Play("aui_ingame_addterrainzone_item");
                } else if (Mode == MODE.CREATE_TERRAINZONE_TRADE) {
                    AudioKeys.Play("aui_ingame_addterrainzone_item");
                }
            } else if (Mode == MODE.CREATE_TERRAINZONE_ITEMS) {
                AudioKeys.Play("aui_ingame_addterrainzone_item");
            } else if (Mode == MODE.CREATE_TERRAINZONE_PLANTS) {
                AudioKeys.Play("aui_ingame_addterrainzone_item");
            } else if (Mode == MODE.CREATE_TERRAINZONE_TRADE) {
                AudioKeys.Play("aui_ingame_addterrainzone_item");
            }
        }
    }
    /// <summary>
    /// Deselects every zone first. In NULL or an edit mode it calls SetModeZoneMenu(false, true).
    /// In a create mode it only steps the zone menu back to MODE.NULL.
    /// </summary>
    public void OnFire2Down() {
        if (!this.IsActive) {
            return;
        }
        MainManager.TerrainZoneManager.SetAllTerrainZonesSelectedFalse();
        if (Mode == MODE.NULL || Mode == MODE.EDIT_TERRAINZONE_ITEMS || Mode == MODE.EDIT_TERRAINZONE_PLANTS || Mode == MODE.EDIT_TERRAINZONE_TRADE) {
            MainManager.ModeChangeManager.SetModeZoneMenu(false, true);
        } else {
            MainManager.ModeChangeManager.SetModeZoneMenuMode(MODE.NULL);
        }
    }
    /// <summary>
    /// Returns false when the block has no zone. The typed fields are reset first, so a previous
    /// selection never survives. Types are compared exactly with GetType, and the items class is
    /// routed by Type to the items or trade edit mode.
    /// </summary>
    public bool TrySetTerrainZoneSelectedFromTerrainBlock(TerrainBlock terrainBlock) {
        TerrainZone tz = MainManager.TerrainZoneManager.GetTerrainZoneOnTerrainBlock(terrainBlock);
        if (tz == null) {
            return false;
        }
        this.CurrentTerrainZone = tz;
        this.CurrentTerrainZoneItems = null;
        this.CurrentTerrainZonePlants = null;
        if (this.CurrentTerrainZone != null && this.CurrentTerrainZone.GetType() == typeof(TerrainZoneItems)) {
            this.CurrentTerrainZoneItems = (TerrainZoneItems)this.CurrentTerrainZone;
            AudioKeys.Play("aui_ingame_select_colonist");
            if (this.CurrentTerrainZoneItems.Type == TerrainZone.TYPE.ITEMS) {
                MainManager.ModeChangeManager.SetModeZoneMenuMode(MODE.EDIT_TERRAINZONE_ITEMS);
                MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ReInit();
            } else if (this.CurrentTerrainZoneItems.Type == TerrainZone.TYPE.TRADE) {
                MainManager.ModeChangeManager.SetModeZoneMenuMode(MODE.EDIT_TERRAINZONE_TRADE);
                MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuTradePanelScript.ReInit();
            }
        }
        if (this.CurrentTerrainZone != null && this.CurrentTerrainZone.GetType() == typeof(TerrainZonePlants)) {
            AudioKeys.Play("aui_ingame_select_colonist");
            this.CurrentTerrainZonePlants = (TerrainZonePlants)this.CurrentTerrainZone;
            MainManager.ModeChangeManager.SetModeZoneMenuMode(MODE.EDIT_TERRAINZONE_PLANTS);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.ReInit();
        }
        // Reaching here implies a zone was found, so it is highlighted and true is returned.
        if (this.CurrentTerrainZone != null) {
            this.CurrentTerrainZone.SetSelected(true);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Compares by reference with the selected typed zones. The matching panel is refreshed only
    /// when the changed zone is the one currently selected.
    /// </summary>
    public void TryResetUI(TerrainZone terrainZone) {
        if (this.CurrentTerrainZoneItems == terrainZone) {
            if (this.CurrentTerrainZoneItems.Type == TerrainZone.TYPE.ITEMS) {
                MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ReInit();
            } else if (this.CurrentTerrainZoneItems.Type == TerrainZone.TYPE.TRADE) {
                MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuTradePanelScript.ReInit();
            }
        }
        if (this.CurrentTerrainZonePlants == terrainZone) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.ReInit();
        }
    }
    /// <summary>
    /// Sends a destroy request for the zone selected on MainManager.MainPlayer's controller. Zone
    /// mode is then left in every case, whether or not anything was selected.
    /// </summary>
    public void ButtonDeleteActionYes() {
        if (this.CurrentTerrainZone != null) {
            MainManager.TerrainZoneManager.NTSendDestroyTerrainZoneClient(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZone);
        }
        MainManager.ModeChangeManager.SetModeNull();
    }
    /// <summary>
    /// Does nothing without a main player, or when the zone is not the main player's selection.
    /// Unlike TrySetTerrainZoneSelectedFromTerrainBlock it matches with `is`, and it calls
    /// ReInitOpen rather than ReInit.
    /// </summary>
    public static void TryReInitTerrainZoneOpen(TerrainZone terrainZone) {
        if (MainManager.MainPlayer == null) {
            return;
        }
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZone != terrainZone) {
            return;
        }
        if (terrainZone is TerrainZoneItems) {
            if (terrainZone.Type == TerrainZone.TYPE.ITEMS) {
                MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ReInitOpen();
            } else if (terrainZone.Type == TerrainZone.TYPE.TRADE) {
                MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuTradePanelScript.ReInitOpen();
            }
        }
        if (terrainZone is TerrainZonePlants) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.ReInitOpen();
        }
    }
}
