/*
 * Shows or hides a list of renderers, each enabled only when both IsEnabled and IsVisible hold. In
 * ENABLE_ON_USE mode, IsEnabled follows the in-use flag. In ENABLE_ON_ITEM_IN_BCI mode, it follows
 * whether the slot item's ID equals FindID. Visibility is set separately through SetVisible, and
 * every change is applied to the renderers at once.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BCMEffectRenderers : BCMEffectBase
{
    [SerializeField]
    public MODE Mode;

    public enum MODE
    {
        ENABLE_ON_USE,
        ENABLE_ON_ITEM_IN_BCI
    }

    [SerializeField]
    private List<Renderer> Renderers = new List<Renderer>();

    public bool IsEnabled;
    public bool IsVisible = true;


    public BCMEffectRenderers() : base()
    {
    }

    #region Load and Save 

    public void Load(SaveBCMEffectRenderers save)
    {
        Load(save as SaveBCMEffectBase);
        IsEnabled = save.IsEnabled;
        IsVisible = save.IsVisisble;
        // In ENABLE_ON_USE mode, the saved in-use flag overrides the saved IsEnabled.
        if (this.Mode == MODE.ENABLE_ON_USE)
        {
            IsEnabled = save.IsInUse;
        }
        // Applies the restored flags to the renderers right away.
        ResetRenderers();
    }

    public SaveBCMEffectRenderers Save()
    {
        SaveBCMEffectRenderers save = new SaveBCMEffectRenderers()
        {
            IsEnabled = this.IsEnabled,
            IsVisisble = this.IsVisible
        };
        Save(save as SaveBCMEffectBase);
        return save;
    }

    #endregion Load and Save
    #region Update

    public override void SetInUse(bool isInUse)
    {
        if (this.Mode == MODE.ENABLE_ON_USE)
        {
            IsEnabled = isInUse;
            ResetRenderers();
        }
        base.SetInUse(isInUse);
    }

    public override void SetOnBCIItemChange(ItemUnitResource itemUnit)
    {
        if (this.Mode == MODE.ENABLE_ON_ITEM_IN_BCI)
        {
            // An empty slot, or an item whose ID differs from FindID, disables the renderers.
            IsEnabled = (!itemUnit.IsNull() && itemUnit.Item.PSIItem.ID == this.FindID);
            ResetRenderers();
        }
        base.SetOnBCIItemChange(itemUnit);
    }

    private void ResetRenderers()
    {
        foreach (Renderer renderer in Renderers)
        {
            renderer.enabled = IsEnabled && IsVisible;
        }
    }

    public override void SetSpeed(float speed)
    {
        base.SetSpeed(speed);
    }

    public override void SetVisible(bool isVisible)
    {
        base.SetVisible(isVisible);
        IsVisible = isVisible;
        ResetRenderers();
    }

    #endregion Update
}
