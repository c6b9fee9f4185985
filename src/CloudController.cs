/*
 * Serializable inspector bundle for the cloud layer: its transform, renderer, material and a
 * vertical offset above the followed position.
 */
using System;
using UnityEngine;

[Serializable]
public class CloudController
{
    //Inspector
    [SerializeField] public Transform TransformThis = default(Transform);
    [SerializeField] public MeshRenderer MeshRenderer = default(MeshRenderer);
    [SerializeField] public Material MaterialShader = default(Material);

    [SerializeField] public float YOffSetCamera = 10f;
}
