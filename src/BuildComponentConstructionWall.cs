/*
 * Like the floor base, but it owns one wall info.
 */
using UnityEngine;
public class BuildComponentConstructionWall : BuildComponent {
    public BuildWallInfoSingle BuildWallInfoSingle;
    public BuildComponentConstructionWall() {
        this.BuildWallInfoSingle = new BuildWallInfoSingle();
    }
}
