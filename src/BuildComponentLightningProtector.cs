/*
 * Manages a lightning protector placed on the terrain: it registers the protector with the weather
 * manager, works out its protection and impact points from the item's configuration, and shows a
 * range circle and a power connector. On first placement the protector's validity is checked, but
 * on load the saved validity is restored instead. The power-system connection is held as a
 * want/current pair. The owning client changes the wanted value and queues a state update. The
 * server copies wanted into current and broadcasts it, and other clients then apply the confirmed
 * current value. Destroying the protector unregisters it from the weather and power managers.
 */
using UnityEngine;

public class BuildComponentLightningProtector : BuildComponent
{
    [SerializeField]
    private VisualizerCircleLP visLP;
    public Vector3 ProtectionPoint;
    public Vector3 ImpactPoint;
    public float ProtectionRange;
    public bool IsValid;
    public Tools.WantBool WantBoolConnectWithPowerSystem = new Tools.WantBool(false);
    public VizualizerPowerConnector VizualizerPowerConnector;
    /// <summary>
    /// Only the exact key "roof" maps to ROOF. Any other key, including null, falls back to GROUND.
    /// </summary>
    public static TYPE GetTypeFromKey(string key)
    {
        if (key == "roof")
        {
            return TYPE.ROOF;
        }

        return TYPE.GROUND;
    }

    public enum TYPE
    {
        GROUND,
        ROOF
    }

    /// <summary>
    /// Path for a newly placed protector. SetHeight runs before CreateProtectionPoint, so the
    /// protection and impact points are computed from the already raised transform.position.
    /// </summary>
    public void InitBuildComponentLightingProtector()
    {
        CreateVisualizer();
        UpdateVisualizer();
        SetHeight();
        BuildWeatherManager.AddLightingProtector(this);
        BuildWeatherManager.CheckLightingProtectorValid(this);
        CreateProtectionPoint();
        // IsValid is not assigned in this method itself, so the blocked message depends on what
        // the preceding validity check left in it.
        if (!IsValid)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_lightningprotector_blocked", new string[]{ }, new Color[]{ }, new Color[] { MainManager.Constants.COLOR_LM_RED }), this);
        }
        VizualizerPowerConnector = MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(this);
        UpdateConnectorViszualizer();
    }

    /// <summary>
    /// Unlike Init, this path re-runs no validity check. It trusts the saved flag and then picks
    /// the circle material from it through ResetMaterial, which needs CreateVisualizer to have run
    /// first.
    /// </summary>
    public void LoadBuildComponentLightningProtector(SaveBuildComponentLightningProtector save)
    {
        IsValid = save.IsValid;
        // The want/current pair is restored before UpdateConnectorViszualizer, so the connector
        // shows the saved current state straight away.
        WantBoolConnectWithPowerSystem.Load(save.SaveWantBoolPowerSystem);

        CreateVisualizer();
        UpdateVisualizer();
        SetHeight();
        BuildWeatherManager.AddLightingProtector(this);
        ResetMaterial();
        CreateProtectionPoint();
        VizualizerPowerConnector = MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(this);
        UpdateConnectorViszualizer();
    }

    /// <summary>
    /// Only validity and the want/current pair are persisted. Positions and range are rebuilt from
    /// the item configuration on load.
    /// </summary>
    public SaveBuildComponentLightningProtector Save()
    {
        return new SaveBuildComponentLightningProtector()
        {
            IsValid = IsValid,
            SaveWantBoolPowerSystem = WantBoolConnectWithPowerSystem.Save()
        };
    }

    /// <summary>
    /// Both points are derived from the item's configured offsets relative to the current position.
    /// Only the protection point is lifted further: with a ProtectionHeight of 3 it sits 3 units
    /// above its configured point, while the impact point gets no extra height.
    /// </summary>
    private void CreateProtectionPoint()
    {
        ItemBuildComponentLightningProtector iLP = (ItemBuildComponentLightningProtector)ItemBuildComponent;
        ProtectionPoint = BuildingManager.GetPointOfBuildComponent(this, transform.position, iLP.PSIBuildComponentLightingProtector.ProtectionPoint);
        ProtectionPoint = ProtectionPoint + new Vector3(0, iLP.PSIBuildComponentLightingProtector.ProtectionHeight, 0);
        ProtectionRange = iLP.PSIBuildComponentLightingProtector.ProtectionRange;
        ImpactPoint = BuildingManager.GetPointOfBuildComponent(this, transform.position, iLP.PSIBuildComponentLightingProtector.ImpactPoint);
    }

    /// <summary>
    /// Both branches add their offset to the same saved tempPos, so the offsets never stack. If
    /// both a roof and a pre-roof entry exist, the pre-roof offset wins. Only the roof case also
    /// moves the aim height.
    /// </summary>
    private void SetHeight()
    {
        TerrainBlock tsBase = TF.TerrainBlockBottomBlock(TerrainBlock);
        Vector3 tempPos = transform.position;
        BuildComponentRoof bcRoof = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentRoof>(tsBase);
        if (bcRoof != null)
        {
            transform.position = tempPos + new Vector3(0, BuildRoofManager.GetOffSetOfRoofHeightType(bcRoof.BuildConstructionInfoSingle.RoofHeightType), 0);
            BuildComponentStatusController.ResetAimHeight(BuildRoofManager.GetOffSetOfRoofHeightType(bcRoof.BuildConstructionInfoSingle.RoofHeightType));
        }

        BuildComponentPreRoof bcPreRoof = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPreRoof>(tsBase);
        if (bcPreRoof != null)
        {
            transform.position = tempPos + new Vector3(0, BuildRoofManager.GetOffSetOfRoofHeightType(bcPreRoof.BuildConstructionInfoSingle.RoofHeightType), 0);
        }
    }

    /// <summary>
    /// Returns early when a visualizer is already assigned, so calling it from both Init and Load
    /// never creates a second circle.
    /// </summary>
    private void CreateVisualizer()
    {
        if (visLP != null)
        {
            return;
        }
        visLP = BuildWeatherManager.CreateVizualizerLP();
        ItemBuildComponentLightningProtector iLP = (ItemBuildComponentLightningProtector)ItemBuildComponent;
        Vector3 aimPoint = BuildingManager.GetPointOfBuildComponent(this, iLP.PSIBuildComponentLightingProtector.ProtectionPoint);
        visLP.ReInit(aimPoint, iLP.PSIBuildComponentLightingProtector.ProtectionRange, iLP.PSIBuildComponentLightingProtector.VizualizationCircleHeight, iLP.PSIBuildComponentLightingProtector.ProtectionHeight);
        visLP.SetVisible(true);
        visLP.SetVisible(false);
        visLP.SetMaterialNormal(AIPlayerManager.GetAIPlayer(NTIdentity.OwnerID));
    }

    /// <summary>
    /// Requires visLP to exist, so it must run after CreateVisualizer.
    /// </summary>
    public void ResetMaterial()
    {
        if (IsValid)
        {
            visLP.SetMaterialNormal(AIPlayerManager.GetAIPlayer(NTIdentity.OwnerID));
        }
        else
        {
            visLP.SetMaterialInvalid(AIPlayerManager.GetAIPlayer(NTIdentity.OwnerID));
        }
    }

    /// <summary>
    /// The base destroy runs first, then the circle, the weather registration and the power
    /// connector are released.
    /// </summary>
    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);
        BuildWeatherManager.DestroyVizualizerLP(visLP);
        BuildWeatherManager.RemoveLightingProtector(this);
        MainManager.BuildingManager.BuildPowerManager.RemovePowerConnector(this);
    }

    /// <summary>
    /// Refreshes the circles of both built and pre-placed protectors, for example after the
    /// visibility setting or the player's selection changes.
    /// </summary>
    public static void UpdateAllVizualizers()
    {
        
        foreach (BuildComponentLightningProtector BCLP in MainManager.BuildingManager.BuildComponentsLightningProtector)
        {
            BCLP.UpdateVisualizer();
        }

        foreach (BuildComponentPreLightningProtector BCPreLP in MainManager.BuildingManager.BuildPreManager.BuildComponentsPreLightningProtector)
        {
            BCPreLP.UpdateVisualizer();
        }
    }

    /// <summary>
    /// The checks run in priority order. Protector build mode shows every circle, and the NONE
    /// setting hides all the rest. The selected protector always shows its own circle. With the ALL
    /// setting, any selected protector or pre-protector shows every circle. Example: with a setting
    /// other than NONE or ALL and a different protector selected, this circle stays hidden.
    /// </summary>
    private void UpdateVisualizer()
    {
        if (visLP == null || MainManager.MainPlayer == null)
        {
            return;
        }
        if (MainManager.MainPlayer.PlayerBuildController.IsBuildLigthingProtector())
        {
            visLP.SetVisible(true);
        }
        else if (Settings.LIGHTNINGPROTECTOR_VISS == Settings.LIGHTNINGPROTECTOR_VIS.NONE)
        {
            visLP.SetVisible(false);
        }
        else if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentLightningProtector == this)
        {
            visLP.SetVisible(true);
        }
        else if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPreLightningProtector != null &&
                 Settings.LIGHTNINGPROTECTOR_VISS == Settings.LIGHTNINGPROTECTOR_VIS.ALL)
        {
            visLP.SetVisible(true);
        }
        else if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentLightningProtector != null &&
                 Settings.LIGHTNINGPROTECTOR_VISS == Settings.LIGHTNINGPROTECTOR_VIS.ALL)
        {
            visLP.SetVisible(true);
        }
        else
        {
            visLP.SetVisible(false);
        }
    }

    /// <summary>
    /// Visibility follows CurrentValue, not WantValue, so the connector only changes once the
    /// server has committed the state.
    /// </summary>
    private void UpdateConnectorViszualizer()
    {
        if (VizualizerPowerConnector != null)
        {
            VizualizerPowerConnector.SetVisible(WantBoolConnectWithPowerSystem.CurrentValue);
        }
    }

    /// <summary>
    /// The switch sound is skipped during instant build.
    /// </summary>
    private void UpdateCurrentState()
    {
        UpdateConnectorViszualizer();
        if (!DebugSettings.IS_INSTANT_BUILD)
        {
            AudioKeys.Play("aui_terrainjob_switchstate", BuildComponentStatusController.GetAimMiddlePosition());
        }
    }

    #region NTUpdate
    /// <summary>
    /// Client entry point for toggling the power connection. It records the wish and then tries to
    /// send it.
    /// </summary>
    public void NTSetIsConnectWithPowerCablesClient(bool value)
    {
        WantBoolConnectWithPowerSystem.WantValue = value;
        NTStateUpateClient();
    }

    /// <summary>
    /// Only the main owner queues the network update. On other machines only WantValue changes
    /// locally. The switch indicator and UI refresh run after queuing, and with instant build on
    /// the server the state is committed at once instead of waiting.
    /// </summary>
    private void NTStateUpateClient()
    {
        if (!NTIdentity.IsMainOwner())
        {
            return;
        }
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentLightningProtector.AddStateUpdate(NTIdentity.ID, new NTS_StateUpdateBuildComponentLightningProtector()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            IsConnectedWithPowerSystem = WantBoolConnectWithPowerSystem.WantValue
        });
        BCM.SetSwitchState(IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);
        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            NTSetStateServer();
        }
    }

    /// <summary>
    /// Server-side receipt of an owner's request. It mirrors the owner path but takes the value
    /// from the message.
    /// </summary>
    public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentLightningProtector nts)
    {
        WantBoolConnectWithPowerSystem.WantValue = nts.IsConnectedWithPowerSystem;
        BCM.SetSwitchState(IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);
        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            NTSetStateServer();
        }
    }

    /// <summary>
    /// Commits the wanted value and then broadcasts the committed CurrentValue. After the copy,
    /// IsStateUpdateRequired is evaluated against the new pair.
    /// </summary>
    public override void NTSetStateServer()
    {
        WantBoolConnectWithPowerSystem.CurrentValue = WantBoolConnectWithPowerSystem.WantValue;
        UpdateCurrentState();
        BCM.SetSwitchState(IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentLightningProtectorSetStateServer(new NTS_BuildComponentLightningProtectorSetState()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            IsConnectedWithPowerSystem = WantBoolConnectWithPowerSystem.CurrentValue
        });
    }

    /// <summary>
    /// Clients apply only the confirmed CurrentValue and leave their own WantValue as it is.
    /// </summary>
    public void NTSetStateFromNTSClient(NTS_BuildComponentLightningProtectorSetState nts)
    {
        WantBoolConnectWithPowerSystem.CurrentValue = nts.IsConnectedWithPowerSystem;
        UpdateCurrentState();
        BCM.SetSwitchState(IsStateUpdateRequired());
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }
    /// <summary>
    /// Drives the switch indicator from whether the want/current pair reports a change.
    /// </summary>
    public override bool IsStateUpdateRequired()
    {
        return WantBoolConnectWithPowerSystem.IsChange();
    }
    #endregion NTUpdate
}
