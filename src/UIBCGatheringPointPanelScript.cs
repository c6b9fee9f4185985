/*
 * Panel for gathering point build components whose Init and ReInit have empty bodies.
 */
using UnityEngine;

public class UIBCGatheringPointPanelScript : MonoBehaviour
{
    public void Init()
    {

    }

    public void ReInit(BuildComponentGatheringPoint b)
    {
    }
}
