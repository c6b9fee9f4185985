/*
 * Holds a space program build component and a title text for a panel; Init hides it, and ReInit
 * shows it and stores the component before the private refresh runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCSpaceProgramLSPanelScript : MonoBehaviour
{
    public BuildComponentSpaceProgram BuildComponent;

    [SerializeField]
    public TextMeshProUGUI TextTitle;

    public void Init()
    {
        SetNull();
    }



    public void ReInit(BuildComponentSpaceProgram buildComponent)
    {
        gameObject.SetActive(true);
        
        this.BuildComponent = buildComponent;

        ReInit();
    }

    void ReInit()
    {
        ReInitSlots();
    }

    void ReInitSlots()
    {

    }


    public void SetNull()
    {
        gameObject.SetActive(false);
    }
}
