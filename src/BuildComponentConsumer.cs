/*
 * A build component type with no behaviour beyond its base.
 */
using UnityEngine;
public class BuildComponentConsumer : BuildComponent {
    public BuildComponentConsumer() {
    }
}
