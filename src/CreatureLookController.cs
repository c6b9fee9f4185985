/*
 * Base look component that saves and loads blood and burn effect state and toggles visibility.
 * SetVisible switches mesh renderers and moves collider objects between layers. The remaining
 * virtual hooks are empty here.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureLookController : MonoBehaviour
{
    [SerializeField] List<MeshRenderer> meshRenderers;
    [SerializeField] List<Collider> colliders;

    protected CreatureBloodEffectController CreatureBloodEffectController = new CreatureBloodEffectController();
    protected CreatureBurnEffectController CreatureBurnEffectController = new CreatureBurnEffectController();

    public void Load(SaveLookController save)
    {
        CreatureBloodEffectController.Load(save.SaveCreatureBloodEffectController);
        CreatureBurnEffectController.Load(save.SaveCreatureBurnEffectController);
    }

    public void Save(SaveLookController save)
    {
        save.SaveCreatureBloodEffectController = CreatureBloodEffectController.Save();
        save.SaveCreatureBurnEffectController = CreatureBurnEffectController.Save();
    }

    public CreatureLookController()
    {
    }

    public virtual void AfterLoadAction()
    {
    }

    public virtual void ResetLookController()
    {

    }

    public virtual void OnDecayStateChange()
    {

    }

    public virtual void AddValueToBloodController(float value)
    {
        // Blood accumulates through the blood effect controller, which Save and Load carry.
        CreatureBloodEffectController.AddValue(value);
    }

    public virtual void SetVisible(bool isVisible)
    {
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = isVisible;
        }

        foreach(Collider collider in colliders)
        {
            // Hidden creatures keep their colliders but move to the transparent build-component
            // layer instead of the creature layer.
            collider.gameObject.layer = isVisible ? Settings.LAYER_CREATURES : Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
        }
    }

    public virtual void TryUpdateDismemberController()
    {
        
    }
}
