/*
 * Every frame, overwrites the label with the global temperature message from TemperatureManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Databrain.Attributes;

public class UITopSlotTemperaturePanelScript : MonoBehaviour
{
    [SerializeField, LabeledObject(HeaderName = "Temperature Components")]
    private TextMeshProUGUI textValue;

    public void Update()
    {
        textValue.text = TemperatureManager.GetGlobalTemperatureSingleMsg();
    }
}
