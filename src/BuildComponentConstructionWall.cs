using UnityEngine;
public class BuildComponentConstructionWall : BuildComponent {
    public BuildComponentConstructionWall() {
        this.BuildWallInfoSingle = new BuildWallInfoSingle();
    }
}
