/*
 * A build component type with no behaviour beyond its base.
 */
using UnityEngine;
public class BuildComponentClothes : BuildComponent {
    public BuildComponentClothes() {
    }
}
