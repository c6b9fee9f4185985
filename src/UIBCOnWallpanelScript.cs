/*
 * Passes an on-wall build component to its sub-panel: Init forwards to the picture panel. ReInit
 * activates and fills the picture panel only for PICTURE components; other types leave it
 * unchanged.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class UIBCOnWallPanelScript : MonoBehaviour
{
    [SerializeField] public UIBCOnWallPicturePanelScript UIBCOnWallPicturePanelScript;

    public void Init()
    {
        this.UIBCOnWallPicturePanelScript.Init();
    }
    
    public void ReInit(BuildComponentOnWall b)
    {
        if (b.Type == BuildComponentOnWall.ONWALL_TYPE.PICTURE)
        {
            this.UIBCOnWallPicturePanelScript.gameObject.SetActive(true);
            this.UIBCOnWallPicturePanelScript.ReInit(b);
        }
    }

    
}
