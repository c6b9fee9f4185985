/*
 * Tracks up to one reactor, one cooling and one console build component for a reactor, one slot
 * per component type. Components are slotted by the type read from their item definition and are
 * removed by reference. Save stores the slots as NTIdentityManager IDs, and Load resolves those
 * IDs back to objects.
 */
using UnityEngine;

public class ReactorComponentConnector {
    public BuildComponentReactorComponent BuildComponentReactor;
    public BuildComponentReactorComponent BuildComponentCooling;
    public BuildComponentReactorComponent BuildComponentConsole;

    public ReactorComponentConnector() {

    }

    /// <summary>
    /// Each slot is resolved on its own from its stored ID, so one missing object does not stop the
    /// other two from loading.
    /// </summary>
    public void Load( SaveReactorComponentConnector save ) {
        BuildComponentReactor = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>( save.BuildComponentReactor );
        BuildComponentCooling = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>( save.BuildComponentCooling );
        BuildComponentConsole = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>( save.BuildComponentConsole );
    }

    public SaveReactorComponentConnector Save() {
        return new SaveReactorComponentConnector() {
            BuildComponentReactor = NTIdentityManager.GetIDOfObject( BuildComponentReactor ),
            BuildComponentCooling = NTIdentityManager.GetIDOfObject( BuildComponentCooling ),
            BuildComponentConsole = NTIdentityManager.GetIDOfObject( BuildComponentConsole )
        };
    }

    /// <summary>
    /// Picks the slot from the component type on the item definition and overwrites whatever that
    /// slot held. A type other than these three changes nothing, and the explicit cast throws if
    /// the item is not an ItemBuildComponentReactorComponent.
    /// </summary>
    public void TryLinkBuildComponent( BuildComponentReactorComponent b ) {
        ItemBuildComponentReactorComponent buildComponent = (ItemBuildComponentReactorComponent)b.ItemBuildComponent;

        if ( buildComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR ) {
            BuildComponentReactor = b;
            return;
        }

        if ( buildComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.COOLING ) {
            BuildComponentCooling = b;
            return;
        }

        if ( buildComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.CONSOLE ) {
            BuildComponentConsole = b;
            return;
        }
    }

    /// <summary>
    /// Compares by reference, so a different component of the same type stays linked.
    /// </summary>
    public void TryUnlinkBuildComponent( BuildComponentReactorComponent b ) {
        if ( BuildComponentReactor == b )
            BuildComponentReactor = null;

        if ( BuildComponentCooling == b )
            BuildComponentCooling = null;

        if ( BuildComponentConsole == b )
            BuildComponentConsole = null;
    }

    /// <summary>
    /// Reports whether the slot for b's type is filled by any component, not just b. For example,
    /// once one cooling unit is linked, a second cooling unit also returns true.
    /// </summary>
    public bool IsBuildComponentOfKindLinked( BuildComponentReactorComponent b ) {
        ItemBuildComponentReactorComponent buildComponent = (ItemBuildComponentReactorComponent)b.ItemBuildComponent;

        if ( buildComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR )
            return BuildComponentReactor != null;

        if ( buildComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.COOLING )
            return BuildComponentCooling != null;

        if ( buildComponent.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.CONSOLE )
            return BuildComponentConsole != null;

        return false;
    }

    /// <summary>
    /// Unlike the kind check, this tests identity; a null argument returns true while any slot is
    /// empty.
    /// </summary>
    public bool IsBuildComponentLinked( BuildComponentReactorComponent b ) {
        return (
            BuildComponentReactor == b ||
            BuildComponentCooling == b ||
            BuildComponentConsole == b
        );
    }
}
