/*
 * Adds nothing beyond its type; its behaviour comes from BuildComponentPreConsumer.
 */
using UnityEngine;

public class BuildComponentPreScience : BuildComponentPreConsumer
{
    public BuildComponentPreScience()
    {
        
    }
}
