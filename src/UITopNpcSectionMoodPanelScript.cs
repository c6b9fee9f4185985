/*
 * Holds the inspector-bound widgets of a row's mood column, which UITopNpcSectionMainPanelScript
 * fills for mood effect and expectations and wires for selection clicks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITopNpcSectionMoodPanelScript : MonoBehaviour
{
	[SerializeField]
	public Image ImagePanel;

	[SerializeField]
	public TextMeshProUGUI TextMoodEffect;

	[SerializeField]
	public Image ImageMoodEffect;

	[SerializeField]
	public TextMeshProUGUI TextExpectations;

	[SerializeField]
	public Image ImageExpectations;

	[SerializeField]
	public Image ImageExpectationsCheckMark;

	[SerializeField]
	public Button ButtonSelect;
}
