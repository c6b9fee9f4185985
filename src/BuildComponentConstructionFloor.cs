/*
 * A build component base that owns one construction info, created in the constructor.
 */
using UnityEngine;
public class BuildComponentConstructionFloor : BuildComponent {
    public BuildConstructionInfoSingle BuildConstructionInfoSingle;
    public BuildComponentConstructionFloor() {
        this.BuildConstructionInfoSingle = new BuildConstructionInfoSingle();
    }
}
