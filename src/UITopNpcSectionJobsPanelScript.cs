/*
 * Holds a jobs section's switch button and its list of job slot panels, with no behaviour of its
 * own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UITopNpcSectionJobsPanelScript : MonoBehaviour
{
  [SerializeField] public Image ImagePanel;

  [SerializeField] public UIButtonSwitch ButtonSwitch;
  [SerializeField] public List<UITopNpcSectionJobsSlotPanelScript> uiSlots = new List<UITopNpcSectionJobsSlotPanelScript>();

}
