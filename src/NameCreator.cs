/*
 * Holds inspector-assigned references: an NPC prefab, default NPC init info, and male and female
 * face sets.
 */
using UnityEngine;

public class NameCreator : MonoBehaviour
{
	[SerializeField]
	public GameObject PrefabNpc;

	[SerializeField]
	public NpcInitInfo NpcInitInfoDefault;

	[SerializeField]
	public NpcFaceSet NpcFaceSetMale;

	[SerializeField]
	public NpcFaceSet NpcFaceSetFemale;
}
