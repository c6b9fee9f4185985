/*
 * Registers itself with AudioManager through AddTSAS on Init and removes itself with RemoveTSAS on
 * DestroyAll; its other overrides only pass through to the base. Load and Save carry just the base
 * in-use flag.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class BCMEffectAudioStatic : BCMEffectBase
{
    [SerializeField]
    public TYPE Type;
    public enum TYPE
    {
        DEFAULT
    }

    [SerializeField]
    public string Key;
    [SerializeField]
    public Vector2 Range;

    public BCMEffectAudioStatic() : base()
    {
        this.Range = new Vector2(5f, 30f);
    }

    #region Init
    public override void Init(BCM bcm)
    {
        base.Init(bcm);
        AudioManager.AddTSAS(this);
    }

    #endregion Init
    #region Load and Save

    public void Load(SaveBCMEffectAudioStatic save)
    {
        base.Load(save);
    }

    /// <summary>
    /// The base Save writes the in-use flag into the new object before it is returned.
    /// </summary>
    public SaveBCMEffectAudioStatic Save()
    {
        SaveBCMEffectAudioStatic save = new SaveBCMEffectAudioStatic();
        Save(save);
        return save;
    }

    #endregion Load and Save
    #region Update

    public override void SetInUse(bool isInUse)
    {
        base.SetInUse(isInUse);
    }

    public override void SetSpeed(float speed)
    {
        base.SetSpeed(speed);
    }

    #endregion Update
    #region Destroy

    public override void DestroyAll()
    {
        base.DestroyAll();
        AudioManager.RemoveTSAS(this);
    }

    #endregion Destroy
}
