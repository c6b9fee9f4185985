using UnityEngine;
using TMPro;

//
// Класс для UI ивента взаимодействия
//
public class UIEventInfoListSlotPanelScript : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI textMsg;

    //
    // ПУБЛИЧЕКИЕ МЕТОДЫ
    //

    public void ReInit(Sprite sprite, string msg){

        // Only the text is applied; the sprite argument is not used here.
        textMsg.text = msg;
    }
}
