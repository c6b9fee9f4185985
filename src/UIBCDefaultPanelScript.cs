/*
 * MonoBehaviour whose Start and Update hooks are both empty and do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCDefaultPanelScript : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
}
