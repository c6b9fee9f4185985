/*
 * Empty component whose GameObject ReInitFromMode shows only in save mode.
 */
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UISaveLoadSavingPanelScript : MonoBehaviour
{

}
