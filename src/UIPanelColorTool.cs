using UnityEngine;
using UnityEngine.UI;

public class UIPanelColorTool : MonoBehaviour {

    [SerializeField]
    public bool IsUseAlpha=false;//if false the alpha is reseted to 1
}
