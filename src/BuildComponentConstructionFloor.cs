using UnityEngine;
public class BuildComponentConstructionFloor : BuildComponent {
    public BuildComponentConstructionFloor() {
        this.BuildConstructionInfoSingle = new BuildConstructionInfoSingle();
    }
}
