/*
 * Handles radio parts of three kinds. Antennas register with BuildWeatherManager and keep
 * IsAntennaWorking up to date on repair, fuel and power changes. Stations show a radio-call icon,
 * and LDCS parts run the owner's defend-lost check on repair, power change and destroy.
 * IsAntennaValid lets any part ask whether its owner has a working antenna. On the server, a loss
 * of fuel or power ends the NPC jobs that depend on this part.
 */
using UnityEngine;
using System;

public class BuildComponentRadioComponent : BuildComponentConsumer
{
    [SerializeField]
    public TYPE Type;

    public bool IsSignalValid;
    public bool IsAntennaWorking;

    public void InitBuildComponentRadioComponent()
    {
        if (this.Type == TYPE.ANTENNA)
        {
            BuildWeatherManager.AddRadioComponent(this);
            // Fresh placement asks the manager to check the signal. Load instead relies on the
            // saved IsSignalValid before it recomputes the working flag.
            BuildWeatherManager.CheckRadioComponentValid(this);
            this.SetSignalValid();
        }
    }

    public void LoadBuildComponentRadioComponent(SaveBuildComponentRadioComponent save)
    {
        this.IsSignalValid = save.IsSignalValid;
        this.IsAntennaWorking = save.IsAntennaWorking;
        if (this.Type == TYPE.ANTENNA)
        {
            BuildWeatherManager.AddRadioComponent(this);
            this.SetSignalValid();
        }
    }

    public SaveBuildComponentRadioComponent SaveBuildComponentRadioComponent()
    {
        return new SaveBuildComponentRadioComponent()
        {
            IsSignalValid = this.IsSignalValid,
            IsAntennaWorking = this.IsAntennaWorking
        };
    }

    public bool IsAntennaValid()
    {
        // Returns true if any working antenna has the same owner, including this one. With no
        // radio components at all, it returns false.
        foreach(BuildComponentRadioComponent compo in MainManager.BuildingManager.BuildComponentsRadioComponent)
        {
            if (compo.NTIdentity.OwnerID == this.NTIdentity.OwnerID && compo.Type == TYPE.ANTENNA && compo.IsAntennaWorking)
            {
                return true;
            }
        }
        return false;
    }

    public override void OnBCMEffectRepairChangeAction(long timeStamp)
    {
        base.OnBCMEffectRepairChangeAction(timeStamp);
        if (this.Type == TYPE.LDCS)
        {
            this.SetGeneralActiveActionLDCS(timeStamp);
        }
        else if (this.Type == TYPE.ANTENNA)
        {
            this.SetSignalValid();
        }

        if (!NTSettings.IsServer() || !this.BCM.BCMEffectTypeController.CheckIsFunctional())
        {
            return;
        }
    }

    public override void OnBCMFuelChangeAction(BCMFuelController bcm)
    {
        if (this.Type == TYPE.ANTENNA)
        {
            this.SetSignalValid();
        }

        // Only the server goes on, and only when fuel has become invalid. The base handler is
        // reached only on that path.
        if (!NTSettings.IsServer() || this.BCM.IsFuelValid())
        {
            return;
        }

        NpcJobFinishController finController = NpcJobManager.NpcJobFinishControllerServer;

		NpcJobManager.GetAllNpcsAffectedByFuelEmpty
		(
			this,
			finController
		);

		NpcJobManager.ExecuteNpcJobFinishController(finController);
        
        base.OnBCMFuelChangeAction(bcm);
    }

    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        if (this.Type == TYPE.LDCS)
        {
            this.SetGeneralActiveActionLDCS(timeStamp);
        }
        else if (this.Type == TYPE.ANTENNA)
        {
            this.SetSignalValid();
        }

        // Goes on only on the server and only when power is invalid; affected NPCs are then
        // collected into the shared finish controller.
        if (!NTSettings.IsServer() || this.BCM.IsPowerValid())
        {
            return;
        }

        NpcJobFinishController finController = NpcJobManager.NpcJobFinishControllerServer;

        NpcJobManager.GetAllNpcsAffectedByPowerEmpty
        (
            this,
            finController
        );

        base.OnBCMPowerChangeAction(timeStamp);
    }

    protected virtual void SetGeneralActiveActionLDCS(long timeStamp)
    {
        AIEndEventManager.OnBuildComponentSpaceProgramDefendLostCheck(this.NTIdentity.OwnerID);
    }

    public void SetSignalValid()
    {
        if (this.Type == TYPE.ANTENNA)
        {
            // All three conditions must hold. For example, a valid signal with power gone gives
            // false, and the icon then shows the signal as blocked.
            this.IsAntennaWorking = this.IsSignalValid && this.BCM.BCMEffectTypeController.CheckIsFunctional() && this.BCM.IsPowerValid();

            if (this.BCM.UIIconFuelRequiredPanelScript != null)
            {
                this.BCM.UIIconFuelRequiredPanelScript.SetIsRadioSignalBlocked(!IsAntennaWorking);
            }
        }
    }

    public void ReCheckIconMakeRadioCall()
    {
        // Only stations show the make-radio-call icon.
        if(this.Type != TYPE.STATION)
        {
            return;
        }

        if (this.BCM.UIIconFuelRequiredPanelScript != null)
        {
            this.BCM.UIIconFuelRequiredPanelScript.SetIsMakeRadioCall
            (
                AIRadioMessageManager.IsMakeRadioCall(this.NTIdentity.OwnerID)
            );
        }
    }

    public override void DestroyBuildComponent(long timeStamp)
    {
        // The base destroy runs first. Antennas then leave the weather manager's list, and LDCS
        // parts run the owner's defend-lost check again.
        base.DestroyBuildComponent(timeStamp);
        if (this.Type == TYPE.ANTENNA)
        {
            BuildWeatherManager.RemoveRadioComponent(this);
        }

        if (this.Type == TYPE.LDCS)
        {
            SetGeneralActiveActionLDCS(timeStamp);
        }
    }

    public enum TYPE
    {
        STATION,
        ANTENNA,
        LDCS
    }
}
