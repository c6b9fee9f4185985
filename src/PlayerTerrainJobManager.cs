/*
 * Lets the player mark a rectangle of terrain blocks for one of four job kinds (cutting trees,
 * cutting plants, hunting animals or mining blocks) and then submit it. SetMode picks the job
 * kind, hides every per-job selection object and shows only the chosen one. Each frame,
 * UpdatePlayerTerrainJobManager finds the block under the mouse and writes start and end blocks
 * into the player's PressPlaneController, then has the chosen selection object rebuild its area,
 * mesh, message and cursor. A drag begins in OnFire1Down, which fixes the start block and a
 * horizontal plane; OnFire1Pressed moves the end block across that plane, and OnFire1Up executes
 * the job. Init has to run first, because every job mode reads Player.
 */
using UnityEngine;

public class PlayerTerrainJobManager : MonoBehaviour
{
    /// <summary>
    /// Gates every input and update handler. OnFire1Up still clears the pressing flag before it
    /// checks this.
    /// </summary>
    public bool IsActive;
    /// <summary>
    /// The current job kind. Change it through SetMode so that the selection objects are cleared
    /// and their visibility matches the mode.
    /// </summary>
    public MODE Mode;
    /// <summary>
    /// Chooses which block a mining selection starts from: the block hit itself (BOTTOM) or the
    /// block TF.TerrainBlockTopBlock returns for it (TOP). Only KeyActionQ changes it, and SetMode
    /// does not reset it.
    /// </summary>
    public MINE_MODE MineMode;

    /// <summary>
    /// One selection object per job kind. Each is created with the component, initialised in Init,
    /// and reused for every drag in its mode.
    /// </summary>
    public TerrainJobCutTreeInfoTotal TerrainJobCutTreeInfoTotal = new TerrainJobCutTreeInfoTotal();
    public TerrainJobCutPlantInfoTotal TerrainJobCutPlantInfoTotal = new TerrainJobCutPlantInfoTotal();
	public TerrainJobHuntAnimalInfoTotal TerrainJobHuntAnimalInfoTotal = new TerrainJobHuntAnimalInfoTotal();
    public TerrainJobMineBlockInfoTotal TerrainJobMineBlockInfoTotal = new TerrainJobMineBlockInfoTotal();

    public bool CaveDigUp = true;

    /// <summary>
    /// Assigned only by Init. Update, the fire handlers and SetMode (for any mode other than NULL)
    /// reach PressPlaneController and PlayerInteractController through it.
    /// </summary>
    public Player Player { get; private set; }

	/// <summary>
	/// Stores the player and initialises the four selection objects. It must come before SetMode
	/// with a job mode or any per-frame or fire call, since those read Player.
	/// </summary>
	public void Init(Player player)
	{
		this.Player = player;
		this.TerrainJobCutTreeInfoTotal.Init();
        this.TerrainJobCutPlantInfoTotal.Init();
        this.TerrainJobHuntAnimalInfoTotal.Init();
		this.TerrainJobMineBlockInfoTotal.Init();
	}

	/// <summary>
	/// Whether turning on or off, the mode always drops back to MODE.NULL, so neither change leaves
	/// a selection visible or a job kind armed.
	/// </summary>
	public void SetActive(bool isActive)
    {
        IsActive = isActive;

        SetMode(MODE.NULL);
    }

	/// <summary>
	/// Toggles the mining start rule. Example: starting from TOP, one press gives BOTTOM and the
	/// next press gives TOP again. The key is ignored when inactive or in any mode other than
	/// mining.
	/// </summary>
	public void KeyActionQ()
	{
		if (IsActive == false)
			return;

		if (Mode != MODE.MINE_TERRRAINBLOCKS)
			return;

		MineMode = MineMode == MINE_MODE.TOP ? MINE_MODE.BOTTOM : MINE_MODE.TOP;
	}

	/// <summary>
	/// All four selection objects are cleared and hidden first, whatever the new mode is. Switching
	/// from CUT_TREE to mining therefore leaves no stale tree selection behind. Only the object for
	/// the new mode is shown again, and its message and cursor are refreshed.
	/// </summary>
	public void SetMode(MODE mode)
    {
        Mode = mode;

        this.TerrainJobCutTreeInfoTotal.Clear();
        this.TerrainJobCutTreeInfoTotal.SetVisible(false);

        this.TerrainJobCutPlantInfoTotal.Clear();
        this.TerrainJobCutPlantInfoTotal.SetVisible(false);
		
        this.TerrainJobHuntAnimalInfoTotal.Clear();
        this.TerrainJobHuntAnimalInfoTotal.SetVisible(false);
		
		this.TerrainJobMineBlockInfoTotal.Clear();
        this.TerrainJobMineBlockInfoTotal.SetVisible(false);

        // For every mode other than NULL the player's interact controller is set blocked. Passing
        // NULL does not change that flag here.
        if (Mode != MODE.NULL)
        {
            Player.PlayerInteractController.SetBlocked(true);
        }

        if (Mode == MODE.CUT_TREE)
        {
            this.TerrainJobCutTreeInfoTotal.SetVisible(true);

            this.TerrainJobCutTreeInfoTotal.CreateInfoMsg(true);
            this.TerrainJobCutTreeInfoTotal.SetCursor();
        }
        else if (Mode == MODE.CUT_PLANT)
        {
            this.TerrainJobCutPlantInfoTotal.SetVisible(true);

            this.TerrainJobCutPlantInfoTotal.CreateInfoMsg(true);
            this.TerrainJobCutPlantInfoTotal.SetCursor();
        }
		else if (Mode == MODE.HUNT_ANIMAL)
		{
			this.TerrainJobHuntAnimalInfoTotal.SetVisible(true);

			this.TerrainJobHuntAnimalInfoTotal.CreateInfoMsg(true);
			this.TerrainJobHuntAnimalInfoTotal.SetCursor();
		}
        else if (Mode == MODE.MINE_TERRRAINBLOCKS)
        {
            this.TerrainJobMineBlockInfoTotal.SetVisible(true);

            this.TerrainJobMineBlockInfoTotal.CreateInfoMsg(true);
            this.TerrainJobMineBlockInfoTotal.SetCursor();
        }
    }

    /// <summary>
    /// Per-frame refresh of the hover or drag selection for the current mode. It does nothing while
    /// inactive, and in MODE.NULL it only clears BIC and hides the pre-build panel.
    /// </summary>
    public void UpdatePlayerTerrainJobManager()
    {
        if (IsActive == false)
            return;

		BIC.Clear();

		Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit raycastHit;
        // The pre-build area panel is hidden every frame. It is shown again below only when the
        // selection produces a far corner distinct from the start, so it never lingers after the
        // mode changes or the selection shrinks.
        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(false);

        if (Mode == MODE.CUT_TREE)
        {
            // With no drag in progress, the hovered block becomes both start and end, so the
            // selection is a single block that follows the mouse. During a drag, the start set by
            // OnFire1Down and the end set by OnFire1Pressed are left alone.
            if (this.Player.PressPlaneController.IsPressingValidJobFire1 == false)
            {
                // The block lookup tries the chunk first and falls back to the collider. If the
                // ray misses or both lookups return null, start and end keep their previous
                // values.
                if (Player.RayCastScene(ray, out raycastHit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT_NO_TREES))
                {
                    TerrainBlock terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(raycastHit);
                    if (terrainBlock == null)
                        terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockInCollider(raycastHit);

                    if (terrainBlock != null)
                    {
                        // When the hit belongs to a terrain rock, the rock's own block replaces
                        // the block that was hit.
                        TerrainRock terrainRock = TerrainRock.IsHitTerrainRock(raycastHit);
                        if (terrainRock != null)
                            terrainBlock = terrainRock.TerrainBlock;

                        // The block TF.TerrainBlockTopBlock returns is preferred. Only when that
                        // is null does the selection fall back to the block that was hit.
                        TerrainBlock terrainBlockOffset = TF.TerrainBlockTopBlock(terrainBlock);
                        if (terrainBlockOffset != null)
                        {
                            this.Player.PressPlaneController.TerrainBlockStart = terrainBlockOffset;
                            this.Player.PressPlaneController.TerrainBlockEnd = terrainBlockOffset;
                        }
                        else
                        {
                            this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;
                            this.Player.PressPlaneController.TerrainBlockEnd = terrainBlock;
                        }
                    }
                }
            }

            // The area is rebuilt from this frame's final start and end before the singles, mesh,
            // info message and cursor are refreshed.
            this.TerrainJobCutTreeInfoTotal.RecalculateTerrainBlockArea(
                this.Player.PressPlaneController.TerrainBlockStart, 
                this.Player.PressPlaneController.TerrainBlockEnd);
            this.TerrainJobCutTreeInfoTotal.RecalculateSingles();
            this.TerrainJobCutTreeInfoTotal.CreateMesh();
            this.TerrainJobCutTreeInfoTotal.CreateInfoMsg(true);
            this.TerrainJobCutTreeInfoTotal.SetCursor();

            // The far corner is found by adding the index offset from TF.MapAreaMinus1(Area, TOP)
            // to the start block's index. If no block exists there, or it is the start block
            // itself, the panel stays hidden.
            if (this.Player.PressPlaneController.TerrainBlockStart != null)
            {
                TerrainBlock terrainBlock = TF.GetTerrainBlockAtIndex(
                    this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex +
                    TF.MapAreaMinus1(this.TerrainJobCutTreeInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP)
                    );

                if (terrainBlock != null && terrainBlock != this.Player.PressPlaneController.TerrainBlockStart)
                {
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock, this.TerrainJobCutTreeInfoTotal.Area);
                }
            }
        }
        else if (Mode == MODE.CUT_PLANT)
        {
            if (this.Player.PressPlaneController.IsPressingValidJobFire1 == false)
            {
                if (Player.RayCastScene(ray, out raycastHit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT_NO_TREES))
                {
                    TerrainBlock terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(raycastHit);
                    if (terrainBlock == null)
                        terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockInCollider(raycastHit);

                    if (terrainBlock != null)
                    {
                        TerrainRock terrainRock = TerrainRock.IsHitTerrainRock(raycastHit);
                        if (terrainRock != null)
                            terrainBlock = terrainRock.TerrainBlock;

                        TerrainBlock terrainBlockOffset = TF.TerrainBlockTopBlock(terrainBlock);
                        if (terrainBlockOffset != null)
                        {
                            this.Player.PressPlaneController.TerrainBlockStart = terrainBlockOffset;
                            this.Player.PressPlaneController.TerrainBlockEnd = terrainBlockOffset;
                        }
                        else
                        {
                            this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;
                            this.Player.PressPlaneController.TerrainBlockEnd = terrainBlock;
                        }
                    }
                }
            }

            this.TerrainJobCutPlantInfoTotal.RecalculateTerrainBlockArea(
                this.Player.PressPlaneController.TerrainBlockStart,
                this.Player.PressPlaneController.TerrainBlockEnd);
            this.TerrainJobCutPlantInfoTotal.RecalculateSingles();
            this.TerrainJobCutPlantInfoTotal.CreateMesh();
            this.TerrainJobCutPlantInfoTotal.CreateInfoMsg(true);
            this.TerrainJobCutPlantInfoTotal.SetCursor();

            if (this.Player.PressPlaneController.TerrainBlockStart != null)
            {
                TerrainBlock terrainBlock = TF.GetTerrainBlockAtIndex(
                    this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex +
                    TF.MapAreaMinus1(this.TerrainJobCutPlantInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP)
                    );

                if (terrainBlock != null && terrainBlock != this.Player.PressPlaneController.TerrainBlockStart)
                {
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock, this.TerrainJobCutPlantInfoTotal.Area);
                }
            }
        }
        else if (Mode == MODE.HUNT_ANIMAL)
        {
			if (this.Player.PressPlaneController.IsPressingValidJobFire1 == false)
			{
				if (Player.RayCastScene(ray, out raycastHit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT_NO_TREES))
				{
					TerrainBlock terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(raycastHit);
					if (terrainBlock == null)
						terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockInCollider(raycastHit);

					if (terrainBlock != null)
					{
						TerrainRock terrainRock = TerrainRock.IsHitTerrainRock(raycastHit);
						if (terrainRock != null)
							terrainBlock = terrainRock.TerrainBlock;

						TerrainBlock terrainBlockOffset = TF.TerrainBlockTopBlock(terrainBlock);
						if (terrainBlockOffset != null)
						{
							this.Player.PressPlaneController.TerrainBlockStart = terrainBlockOffset;
							this.Player.PressPlaneController.TerrainBlockEnd = terrainBlockOffset;
						}
						else
						{
							this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;
							this.Player.PressPlaneController.TerrainBlockEnd = terrainBlock;
						}
					}
				}
			}

			this.TerrainJobHuntAnimalInfoTotal.RecalculateTerrainBlockArea(
				this.Player.PressPlaneController.TerrainBlockStart,
				this.Player.PressPlaneController.TerrainBlockEnd);
			this.TerrainJobHuntAnimalInfoTotal.RecalculateSingles();
			this.TerrainJobHuntAnimalInfoTotal.CreateMesh();
			this.TerrainJobHuntAnimalInfoTotal.CreateInfoMsg(true);
			this.TerrainJobHuntAnimalInfoTotal.SetCursor();

			if (this.Player.PressPlaneController.TerrainBlockStart != null)
			{
				TerrainBlock terrainBlock = TF.GetTerrainBlockAtIndex(
					this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex +
					TF.MapAreaMinus1(this.TerrainJobHuntAnimalInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP)
					);

				if (terrainBlock != null && terrainBlock != this.Player.PressPlaneController.TerrainBlockStart)
				{
					MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
					MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock, this.TerrainJobHuntAnimalInfoTotal.Area);
				}
			}
		}
		else if (Mode == MODE.MINE_TERRRAINBLOCKS)
        {
            // Clears the previous grass-cut coordinates before they are set again below from this
            // frame's selection.
            TerrainGrassManager.SetGrassCutCoordsNull();

            if (this.Player.PressPlaneController.IsPressingValidJobFire1 == false)
            {
                if (Player.RayCastScene(ray, out raycastHit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT_NO_TREES))
                {
                    TerrainBlock terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(raycastHit);
                    if (terrainBlock == null)
                        terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockInCollider(raycastHit);

                    if (terrainBlock != null)
                    {
                        bool isWall = false;
                        // In BOTTOM mode the block hit is checked directly; in TOP mode its top
                        // block is checked. If no valid mine block comes back, the selection falls
                        // back to the block hit.
                        TerrainBlock terrainBlockNew = TF.IsTerrainBlockValidMineCave(MineMode == MINE_MODE.BOTTOM ? terrainBlock : TF.TerrainBlockTopBlock(terrainBlock), ref isWall);

                        if (terrainBlockNew != null)
                        {
                            this.Player.PressPlaneController.TerrainBlockStart = terrainBlockNew;
                            this.Player.PressPlaneController.TerrainBlockEnd = terrainBlockNew;
                        }
                        else
                        {
                            this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;
                            this.Player.PressPlaneController.TerrainBlockEnd = terrainBlock;
                        }
                    }
                }
            }
            
            this.TerrainJobMineBlockInfoTotal.RecalculateTerrainBlockArea(
                this.Player.PressPlaneController.TerrainBlockStart,
                this.Player.PressPlaneController.TerrainBlockEnd);
            this.TerrainJobMineBlockInfoTotal.RecalculateSingles();

            this.TerrainJobMineBlockInfoTotal.CreateMesh();

            // The grass-cut position is the start block passed through TF.TerrainBlockTopBlock
            // twice, paired with the mining area.
            TerrainGrassManager.SetGrassCutCoords(
                TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(this.Player.PressPlaneController.TerrainBlockStart)), 
                this.TerrainJobMineBlockInfoTotal.Area);

            // Mining passes false to CreateInfoMsg, while the other three modes and SetMode pass
            // true.
            this.TerrainJobMineBlockInfoTotal.CreateInfoMsg(false);
            this.TerrainJobMineBlockInfoTotal.SetCursor();

            // The far-corner and panel logic is the same as in the other three modes, using the
            // mining area.
            if (this.Player.PressPlaneController.TerrainBlockStart != null)
            {
                TerrainBlock terrainBlock = TF.GetTerrainBlockAtIndex(
                    this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex +
                    TF.MapAreaMinus1(this.TerrainJobMineBlockInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP)
                    );

                if (terrainBlock != null && terrainBlock != this.Player.PressPlaneController.TerrainBlockStart)
                {
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock, this.TerrainJobMineBlockInfoTotal.Area);
                }
            }
        }
    }

    /// <summary>
    /// With a job mode selected, this asks ModeChangeManager for MODE.NULL instead of calling
    /// SetMode directly. Only when no mode is selected does it call SetModeTerrainJobMenu(false).
    /// </summary>
    public void OnFire2Down()
    {
        if (IsActive == false)
            return;

        if (Mode == MODE.NULL)
        {
            MainManager.ModeChangeManager.SetModeTerrainJobMenu(false);
        }
        else
        {
            MainManager.ModeChangeManager.SetModeTerrainJobMenuMode(MODE.NULL);
        }
    }

    /// <summary>
    /// Starts a drag. The start block is set, along with a horizontal plane (normal up) that
    /// OnFire1Pressed later raycasts against. If the scene ray misses or finds no block, nothing
    /// changes, and IsPressingValidJobFire1 keeps whatever value it had. The end block is not
    /// touched here.
    /// </summary>
    public void OnFire1Down()
    {
        if (IsActive == false)
            return;

        Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit raycastHit;

        if (Player.RayCastScene(ray, out raycastHit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT_NO_TREES))
        {
            TerrainBlock terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(raycastHit);
            if (terrainBlock == null)
                terrainBlock = MainManager.TerrainManager.IsHitTerrainBlockInCollider(raycastHit);

            if (terrainBlock != null)
            {
                // In the three non-mining modes, a found top block puts the plane through the ray
                // hit point. Otherwise the plane passes through the hit block's bottom-middle
                // position.
                if (Mode == MODE.CUT_TREE)
                {
                    TerrainBlock terrainBlockTree = TF.TerrainBlockTopBlock(terrainBlock);
                    if (terrainBlockTree != null)
                    {
                        this.Player.PressPlaneController.TerrainBlockStart = terrainBlockTree;
                        // The plane's height is the exact point the ray hit.
                        this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, raycastHit.point);
                        this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
                    }
                    else
                    {
                        this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;
                        // Vector3.up * 0f is the zero vector, so the plane sits exactly at the
                        // block's bottom-middle position.
                        this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up,
                            TF.GetTerrainBlockGlobalBottomMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart) - Vector3.up * 0f);
                        this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
                    }
                }
                else if (Mode == MODE.CUT_PLANT)
                {
                    TerrainBlock terrainBlockTree = TF.TerrainBlockTopBlock(terrainBlock);
                    if (terrainBlockTree != null)
                    {
                        this.Player.PressPlaneController.TerrainBlockStart = terrainBlockTree;
                        this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, raycastHit.point);
                        this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
                    }
                    else
                    {
                        this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;
                        this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up,
                            TF.GetTerrainBlockGlobalBottomMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart) - Vector3.up * 0f);
                        this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
                    }
                }
                else if (Mode == MODE.HUNT_ANIMAL)
                {
                    TerrainBlock terrainBlockTree = TF.TerrainBlockTopBlock(terrainBlock);
                    if (terrainBlockTree != null)
                    {
                        this.Player.PressPlaneController.TerrainBlockStart = terrainBlockTree;
                        this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, raycastHit.point);
                        this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
                    }
                    else
                    {
                        this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;
                        this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up,
                            TF.GetTerrainBlockGlobalBottomMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart) - Vector3.up * 0f);
						this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
                    }
                }
                else if (Mode == MODE.MINE_TERRRAINBLOCKS)
                {
                    bool isWall = false;
                    TerrainBlock terrainBlockNew = TF.IsTerrainBlockValidMineCave(MineMode== MINE_MODE.BOTTOM ? terrainBlock : TF.TerrainBlockTopBlock(terrainBlock), ref isWall);

                    if (terrainBlockNew != null)
                    {
                        this.Player.PressPlaneController.TerrainBlockStart = terrainBlockNew;

                        // A valid mine block puts the plane through the ray hit point. The
                        // fallback uses the hit block's bottom-middle position, as in the other
                        // modes.
                        this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, raycastHit.point);
                        this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
                    }
                    else
                    {
                        this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;

                        this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up,
                            TF.GetTerrainBlockGlobalBottomMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart) - Vector3.up * 0f);
                        this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs while fire 1 is held and moves the end block. The ray is cast against the fixed plane,
    /// not the scene, so the end follows the mouse at the drag's starting height. When
    /// Plane.Raycast returns false (the ray is parallel to the plane or points away from it), the
    /// end block is left unchanged.
    /// </summary>
    public void OnFire1Pressed()
    {
        if (IsActive == false)
            return;

        if (Mode == MODE.CUT_TREE)
        {
            float distanceToHit = 0;
            Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            if (this.Player.PressPlaneController.PlaneTerrainArea.Raycast(ray, out distanceToHit))
            {
                Vector3 raycastHitPoint = ray.GetPoint(distanceToHit);
                // The end block is whichever block contains the point where the mouse ray meets
                // the plane.
                this.Player.PressPlaneController.TerrainBlockEnd = TF.GetTerrainBlockByGlobalPosition(raycastHitPoint);
            }
        }
        else if (Mode == MODE.CUT_PLANT)
        {
            float distanceToHit = 0;
            Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            if (this.Player.PressPlaneController.PlaneTerrainArea.Raycast(ray, out distanceToHit))
            {
                Vector3 raycastHitPoint = ray.GetPoint(distanceToHit);
                this.Player.PressPlaneController.TerrainBlockEnd = TF.GetTerrainBlockByGlobalPosition(raycastHitPoint);
            }
        }
        else if (Mode == MODE.HUNT_ANIMAL)
        {
			float distanceToHit = 0;
			Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
			if (this.Player.PressPlaneController.PlaneTerrainArea.Raycast(ray, out distanceToHit))
			{
				Vector3 raycastHitPoint = ray.GetPoint(distanceToHit);
				this.Player.PressPlaneController.TerrainBlockEnd = TF.GetTerrainBlockByGlobalPosition(raycastHitPoint);
			}
		}
        else if (Mode == MODE.MINE_TERRRAINBLOCKS)
        {
            float distanceToHit = 0;
            Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            if (this.Player.PressPlaneController.PlaneTerrainArea.Raycast(ray, out distanceToHit))
            {
                Vector3 raycastHitPoint = ray.GetPoint(distanceToHit);
                this.Player.PressPlaneController.TerrainBlockEnd = TF.GetTerrainBlockByGlobalPosition(raycastHitPoint);
            }
        }
    }

    /// <summary>
    /// The pressing flag is cleared before the IsActive check, so releasing the button always ends
    /// the drag state, even while inactive. In MODE.NULL nothing else happens.
    /// </summary>
    public void OnFire1Up()
    {
        this.Player.PressPlaneController.IsPressingValidJobFire1 = false;

        if (IsActive == false)
            return;

        if (Mode == MODE.NULL)
        {
            return;
        }

        // The mine visualiser is hidden on release in every job mode, not only when mining.
        MainManager.VisualisationManager.VisualizerTerrainBlockMine.gameObject.SetActive(false);
        if (Mode == MODE.CUT_TREE)
        {
            // IsAnyValid is read before Execute, so the sound reflects the selection as it was
            // just before executing.
            TryPlaySound(TerrainJobCutTreeInfoTotal.IsAnyValid());
            this.TerrainJobCutTreeInfoTotal.Execute();
        }
        else if (Mode == MODE.CUT_PLANT)
        {
            TryPlaySound(TerrainJobCutPlantInfoTotal.IsAnyValid());
            this.TerrainJobCutPlantInfoTotal.Execute();
        }
        else if (Mode == MODE.HUNT_ANIMAL)
        {
            TryPlaySound(TerrainJobHuntAnimalInfoTotal.IsAnyValid());
            this.TerrainJobHuntAnimalInfoTotal.Execute();
		}
        else if (Mode == MODE.MINE_TERRRAINBLOCKS)
        {
            // After mining executes, the grass-cut coordinates are cleared again, so no cut
            // preview stays once the drag ends.
            TryPlaySound(TerrainJobMineBlockInfoTotal.IsAnyValid());
            this.TerrainJobMineBlockInfoTotal.Execute();
            TerrainGrassManager.SetGrassCutCoordsNull();
        }

    }

    /// <summary>
    /// Plays nothing when isValid is false. Every branch here plays the same audio key, so in
    /// practice a valid selection in any of the four job modes gives the same sound, whether or not
    /// MainInputManager.IS_X_PRESSED is set.
    /// </summary>
    private void TryPlaySound(bool isValid)
    {
        if (isValid)
        {
            if (MainInputManager.IS_X_PRESSED == false)
            {
                if (Mode == MODE.CUT_TREE)
                {
                    AudioKeys.Play("aui_ingame_addterrainjob_tree");
                }
                else if (Mode == MODE.CUT_PLANT)
                {
                    AudioKeys.Play("aui_ingame_addterrainjob_tree");
                }
                else if (Mode == MODE.HUNT_ANIMAL)
                {
                    AudioKeys.Play("aui_ingame_addterrainjob_tree");
                }
                else if (Mode == MODE.MINE_TERRRAINBLOCKS)
                {
                    AudioKeys.Play("aui_ingame_addterrainjob_tree");
                }
            }
            else
            {
                if (Mode == MODE.CUT_TREE)
                {
                    AudioKeys.Play("aui_ingame_addterrainjob_tree");
                }
                else if (Mode == MODE.CUT_PLANT)
                {
                    AudioKeys.Play("aui_ingame_addterrainjob_tree");
                }
                else if (Mode == MODE.HUNT_ANIMAL)
                {
                    AudioKeys.Play("aui_ingame_addterrainjob_tree");
                }
                else if (Mode == MODE.MINE_TERRRAINBLOCKS)
                {
                    AudioKeys.Play("aui_ingame_addterrainjob_tree");
                }
            }
        }
	}

    /// <summary>
    /// Job kinds. NULL means none is selected; SetActive and SetMode use it to reset. The members
    /// keep their default numbering from 0 to 4 in the order listed, so MINE_TERRRAINBLOCKS is 3
    /// and HUNT_ANIMAL is 4.
    /// </summary>
    public enum MODE
    {
        NULL,
        CUT_TREE,
        CUT_PLANT,
        MINE_TERRRAINBLOCKS,
        HUNT_ANIMAL,
    }

    /// <summary>
    /// Values are explicit: TOP is 0 and BOTTOM is 1. TOP is the field's default before KeyActionQ
    /// is first pressed.
    /// </summary>
    public enum MINE_MODE
    {
        TOP = 0,
        BOTTOM = 1
    }

}
