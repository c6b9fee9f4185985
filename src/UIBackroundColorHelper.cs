/*
 * Paints every Image in images with one color per request: setting start makes the next Update
 * apply color and clear the flag, and ExecuteInEditMode lets this run in the editor too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIBackroundColorHelper : MonoBehaviour
{
    [SerializeField]
    public List<Image> images;
    [SerializeField]
    Color color;



    public bool start = false;

    void Update()
    {
        if (!start)
        {
            return;
        }

        start = false;
        foreach (Image item in images)
        {
            item.color = color;
        }

    }
}
