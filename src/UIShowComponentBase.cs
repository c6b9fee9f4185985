/*
 * Empty base class for the text, list and image panels.
 */
using UnityEngine;

public class UIShowComponentBase : MonoBehaviour
{
}
