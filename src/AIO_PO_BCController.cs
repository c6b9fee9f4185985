/*
 * Creates objects from a prefab under a named container object and records each one, paired with
 * its BuildComponent, in a list of holders. Init must run before CreateTBC, because Init builds
 * the container that new objects are parented to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;

public class AIO_PO_BCControllerBase
{
    public List<AIO_PO_BCBase> AIO_PO_BCs = new List<AIO_PO_BCBase>();
    public int Capacity { get; private set; }
    public int CurrentIndex { get; private set; }

    public Transform Parent;
    /// <summary>
    /// Builds an empty child of mainParent at zero local offset; later instances are parented to
    /// it.
    /// </summary>
    public virtual void Init(Transform mainParent, string name) 
    {
        GameObject go = new GameObject();
        go.transform.SetParent(mainParent);
        go.transform.localPosition = Vector3.zero;
        go.name = name;
        Parent = go.transform;
    }
}

public class AIO_PO_BCController : AIO_PO_BCControllerBase
{
    public BuildComponent CreateTBC(GameObject prefab)
    {
        GameObject go = GameObject.Instantiate(prefab, Parent);
        BuildComponent bc = go. GetComponent<BuildComponent>();

        AIO_PO_BC aioPo = new AIO_PO_BC() //do not use struct use object to point allocation
        {
            GameObject = go,
            BuildComponent = bc
        };
        // Each call appends a new entry, even for a prefab used before, so the list grows by one
        // per call.
        AIO_PO_BCs.Add(aioPo);

        return null;
    }
}

public class AIO_PO_BCBase
{
    public  GameObject GameObject;
}

public class AIO_PO_BC : AIO_PO_BCBase
{
    public  BuildComponent BuildComponent;
}
public class AIO_PO_BCpre : AIO_PO_BCBase
{
    public  BuildComponentPre BuildComponentPre;
}
