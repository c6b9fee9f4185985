/*
 * Shows a range visualizer for a sprinkler. The visualizer is created once from the item's
 * sprinkle point, range and height. UpdateVisualizer shows or hides it from the main player's
 * build state and Settings.SPRINKLER_VISS. Removal destroys the visualizer after base teardown.
 */
using UnityEngine;

public class BuildComponentPreSprinkler : BuildComponentPreConsumer
{
    [SerializeField] private VisualizerSprinkler vis;
    public BuildComponentPreSprinkler()
    {
        
    }

    public void InitBuildComponentPreSprinkler()
    {
        CreateVisualizer();
        UpdateVisualizer();
    }

    public void LoadBuildComponentPreSprinkler(SaveBuildComponentPreSprinkler save)
    {
        CreateVisualizer();
        UpdateVisualizer();
    }

    public SaveBuildComponentPreSprinkler SaveBuildComponentPreSprinkler()
    {
        var sbcps = new SaveBuildComponentPreSprinkler();
        
        return sbcps;
    }

    void CreateVisualizer()
    {
        // A second call keeps the existing visualizer instead of creating another.
        if (vis != null) return;

        vis = BuildWeatherManager.CreateVizualizerSprinkler();

        // The cast throws if ItemBuildComponent is not an ItemBuildComponentSprinkler.
        var i = (ItemBuildComponentSprinkler) ItemBuildComponent;

        var pointInWorld = BuildingManager.GetPointOfBuildComponent(this, i.PSIBuildComponentSprinkler.SprinklePoint);
        
        vis.ReInit(pointInWorld, i.PSIBuildComponentSprinkler.VisRange, i.PSIBuildComponentSprinkler.VisHeight);
        vis.SetVisible(true);
        vis.SetVisible(false);
        vis.SetMaterialPre(AIPlayerManager.GetAIPlayer(NTIdentity.OwnerID));
    }

    public override void DestroyBuildComponentPre()
    {
        base.DestroyBuildComponentPre();
        BuildWeatherManager.DestroyVizualizerSprinkler(vis);
    }

    /// <summary>
    /// The checks run in order and the first match shows the visualizer: building a sprinkler, this
    /// sprinkler being the current one, or either current-sprinkler field being set while
    /// SPRINKLER_VISS is ALL. With no main player, or no match, it is hidden.
    /// </summary>
    public void UpdateVisualizer()
    {
        if (vis == null) return;

        if (MainManager.MainPlayer == null)
        {
            vis.SetVisible(false);
            return;
        }

        if (MainManager.MainPlayer.PlayerBuildController.IsBuildSprinkler())
        {
            vis.SetVisible(true);
            return;
        }
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPreSprinkler == this)
        {
            vis.SetVisible(true);
            return;
        }
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPreSprinkler != null &&
            Settings.SPRINKLER_VISS == Settings.SPRINKLER_VIS.ALL)
        {
            vis.SetVisible(true);
            return;
        }
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentSprinkler != null &&
            Settings.SPRINKLER_VISS == Settings.SPRINKLER_VIS.ALL)
        {
            vis.SetVisible(true);
            return;
        }
        vis.SetVisible(false);
    }
}
