/*
 * Snapshots and restores an Animator's runtime state and gives creature animation subclasses a set
 * of overridable hooks. Save walks the Animator three times: layer weights, then parameter values
 * with a small numeric type code, then the current state and normalized time of each layer. Load
 * applies them in the same order and then forces one animator step, so the restored pose is
 * evaluated before the next frame. The nested LayerWeighter keeps a 0..1 blend value that moves
 * toward 0 or 1 at a set speed each tick, and can save and load that value.
 */
using System;
using UnityEngine;

public class CreatureAnimationController : MonoBehaviour
{
    [SerializeField]
    public Animator Animator;

    #region Save Load

    /// <summary>
    /// Fills the given save object in place and returns the same object. All three arrays are sized
    /// from the Animator as it is now, so Load expects a controller with the same layers and
    /// parameters.
    /// </summary>
    public SaveAnimationController Save(SaveAnimationController save)
    {
        // Each layer entry keeps its own Index, and Load uses that stored index rather than the
        // array position.
        save.SaveLayers = new SaveAnimationController.SaveLayer[this.Animator.layerCount];
        for (int i = 0; i < this.Animator.layerCount; i++)
        {
            save.SaveLayers[i] = new SaveAnimationController.SaveLayer()
            {
                Index = i,
                Weight = this.Animator.GetLayerWeight(i)
            };
        }

        save.SaveParameters = new SaveAnimationController.SaveParameter[this.Animator.parameterCount];
        for (int i = 0; i < this.Animator.parameterCount; i++)
        {
            SaveAnimationController.SaveParameter param = new SaveAnimationController.SaveParameter();
            param.Name = this.Animator.parameters[i].name;
            // Type codes are 0 for Bool, 1 for Float and 2 for Int, and Load reads them back with
            // the same mapping. Other parameter types, such as Trigger, match no branch here, so
            // only Name is set for them.
            if (this.Animator.parameters[i].type == AnimatorControllerParameterType.Bool)
            {
                param.Type = 0;
                param.ValueBool = this.Animator.GetBool(param.Name);
            }
            else if (this.Animator.parameters[i].type == AnimatorControllerParameterType.Float)
            {
                param.Type = 1;
                param.ValueFloat = this.Animator.GetFloat(param.Name);
            }
            else if (this.Animator.parameters[i].type == AnimatorControllerParameterType.Int)
            {
                param.Type = 2;
                param.ValueInt = this.Animator.GetInteger(param.Name);
            }
            save.SaveParameters[i] = param;
        }

        save.SaveStates = new SaveAnimationController.SaveState[this.Animator.layerCount];
        for (int layer = 0; layer < this.Animator.layerCount; layer++)
        {
            save.SaveStates[layer] = new SaveAnimationController.SaveState();
            // The transition info and next-clip info read here are not written into the save; only
            // the current state info and the first current clip are used.
            AnimatorStateInfo state = this.Animator.GetCurrentAnimatorStateInfo(layer);
            AnimatorTransitionInfo transition = this.Animator.GetAnimatorTransitionInfo(layer);
            AnimatorClipInfo[] clips = this.Animator.GetCurrentAnimatorClipInfo(layer);
            AnimatorClipInfo[] nextClips = this.Animator.GetNextAnimatorClipInfo(layer);

            save.SaveStates[layer].Layer = layer;
            save.SaveStates[layer].NormalizedTime = state.normalizedTime;
            // Only Hash, Layer and NormalizedTime are read back by Load. The other hashes and the
            // name are stored but not used when restoring.
            save.SaveStates[layer].Hash = state.fullPathHash; // Full Path Hash
            save.SaveStates[layer].Hash1 = state.tagHash;
            save.SaveStates[layer].Hash2 = state.shortNameHash; // ShortName
            // The name of the first current clip, or empty when the state has no clip.
            save.SaveStates[layer].Name = clips.Length > 0 ? clips[0].clip.name : string.Empty;
        }

        return save;
    }

    /// <summary>
    /// Order matters: weights and parameters are set before Play, so conditions and layer blending
    /// are already in place when the saved states are re-entered at their normalized times.
    /// </summary>
    public void Load(SaveAnimationController save)
    {
        for (int i = 0; i < save.SaveLayers.Length; i++)
        {
            this.Animator.SetLayerWeight(save.SaveLayers[i].Index, save.SaveLayers[i].Weight);
        }
        for (int i = 0; i < save.SaveParameters.Length; i++)
        {
            SaveAnimationController.SaveParameter param = save.SaveParameters[i];
            if (param.Type == 0)
            {
                this.Animator.SetBool(param.Name, param.ValueBool);
            }
            else if (param.Type == 1)
            {
                this.Animator.SetFloat(param.Name, param.ValueFloat);
            }
            else if (param.Type == 2)
            {
                this.Animator.SetInteger(param.Name, param.ValueInt);
            }
        }
        for (int i = 0; i < save.SaveStates.Length; i++)
        {
            // Play is given the saved full path hash of the state.
            this.Animator.Play(save.SaveStates[i].Hash, save.SaveStates[i].Layer, save.SaveStates[i].NormalizedTime);
        }
        // SetFloatSpeed is empty in this class, so what the reset to 0 does depends on the
        // subclass. Animator.Update(0.1f) then advances the Animator by 0.1 seconds so the Play
        // calls take effect at once instead of on the next frame.
        this.SetFloatSpeed(0f);
        this.Animator.Update(0.1f);
    }

    /// <summary>
    /// The speed and velocity setters are empty here and exist to be overridden. Load calls
    /// SetFloatSpeed, so an override also changes what a restore does.
    /// </summary>
    public virtual void SetFloatSpeedTool(float speed)
    {

    }

    public virtual void SetFloatSpeed(float speed)
    {

    }

    public virtual void SetFloatVelocity(float velocity)
    {

    }

    #endregion

    public virtual void TriggerAttack(EquipmentBase.EQUIPMENTTYPE equipmentType, int index)
    {
    }

    public virtual void LateUpdateAnimationController()
    {
    }

    public enum SLEEP_STATE
    {
        NULL,
        DB_LEFT_0,
        DB_RIGHT_0,

        SPACESHIP
    }

    public virtual void SetSleeping(int index, bool value, SLEEP_STATE sleepState = SLEEP_STATE.NULL)
    {

    }

    public virtual void SetAlive(int index)
    {

    }

    public virtual void SetImmobilized(int index)
    {

    }

    public virtual void SetDead(int index)
    {

    }



    /// <summary>
    /// In this base class every index getter returns -1 as a "no such animation" value, and the
    /// start offset getter returns 0. Subclasses override them to give real indices.
    /// </summary>
    public virtual int GetSleepIndex()
    {
        return -1;
    }

    public virtual int GetImmobilizedIndex()
    {
        return -1;
    }

    public virtual int GetDeadIndex()
    {
        return -1;
    }

    public virtual int GetDeadExplode()
    {
        return -1;
    }

    public virtual int GetHatchIndex()
    {
        return -1;
    }

    public virtual int GetFromUnderGroundIndex()
    {
        return -1;
    }

    public virtual int GetToUnderGroundIndex()
    {
        return -1;
    }

    public virtual float GetFromUnderGroundStartOffSet()
    {
        return 0;
    }

    /// <summary>
    /// Holds a blend value for one layer that runs from 0 to 1. IsUp picks the direction and Speed
    /// is the change per unit of scaled time. Layer is only stored and restored inside this class.
    /// </summary>
    protected class LayerWeighter
    {
        public int Layer;
        public float CurrentTransition = 0;
        public bool IsUp;
        public float Speed = 0;

        /// <summary>
        /// Steps toward the target and clamps the result. For example, with Speed 2, speedModifier
        /// 1 and DELTA 0.1, each call adds 0.2, so a value rising from 0 reaches 1 after five calls
        /// and then stops changing.
        /// </summary>
        public void Update(float speedModifier)
        {
            #region Set Weights Out

            // Returning early once the value sits at its target skips the clamp and the step when
            // nothing would change.
            if (!this.IsInTransition()) return;

            if (this.IsUp)
            {
                this.CurrentTransition += this.Speed * speedModifier * NTTimeManager.DELTA;
            }
            else
            {
                this.CurrentTransition -= this.Speed * speedModifier * NTTimeManager.DELTA;
            }
            this.CurrentTransition = Mathf.Clamp01(this.CurrentTransition);

            #endregion
        }

        public bool IsInTransition()
        {
            // Exact float equality works here because Clamp01 in Update snaps overshoots to
            // exactly 0 or 1.
            if (this.CurrentTransition == 0f && !this.IsUp) return false;
            if (this.CurrentTransition == 1f && this.IsUp) return false;
            return true;
        }

        /// <summary>
        /// Speed is not part of the save, so after Load it keeps whatever value this instance
        /// already had.
        /// </summary>
        public void Load(SaveAnimationController.SaveLayerWeighter save)
        {
            this.CurrentTransition = save.CurrentTransition;
            this.IsUp = save.IsUp;
            this.Layer = save.Layer;
        }

        public SaveAnimationController.SaveLayerWeighter Save()
        {
            return new SaveAnimationController.SaveLayerWeighter()
            {
                CurrentTransition = this.CurrentTransition,
                IsUp = this.IsUp,
                Layer = this.Layer,
            };
        }
    }
}
