/*
 * Draws a line of fire as a chain of stretched path pieces, with circles at each cover point.
 * ReInit clears every entry's IsEnabled flag, then lays out pieces from the start through each
 * cover toward the target. SetVisible turns on only the enabled entries, so it must follow ReInit
 * for a new layout to show. An invalid shot makes every piece use the invalid material, and a
 * cover that is not fully passable makes its piece use the semi-valid one.
 */
using System.Collections.Generic;
using UnityEngine;

public class VizualizerCombatRange : MonoBehaviour
{
    [System.Serializable]
    public class Vizualizer
    {
        [SerializeField]
        public MeshRenderer MeshRenderer;

        /// <summary>
        /// Set by ReInit for the entries the current layout uses. SetVisible shows only those.
        /// </summary>
        public bool IsEnabled;
    }
    [SerializeField]
    private Transform transformMain;
    [SerializeField]
    private Transform transformPath;
    [SerializeField]
    private MeshRenderer meshRendeerPath;

    [SerializeField]
    private Material matPathValid;
    [SerializeField]
    private Material matPathSemiValid;
    [SerializeField]
    private Material matPathInValid;

    /// <summary>
    /// Thickness of each path piece on x and y. The z scale carries the piece's length.
    /// </summary>
    [SerializeField]
    private float scaleFactor;

    [SerializeField]
    private List<Vizualizer> VizualizersPath = new List<Vizualizer>();
    [SerializeField]
    private List<Vizualizer> VizualizersCircles = new List<Vizualizer>();
    
    public void ReInit(CombatManager.CombatHitVizualizeInfo chvi, Vector3 startPosition, Vector3 targetPosition, float maxRange, bool isValid)
    {
        // Clearing every flag keeps pieces left over from a longer previous layout hidden.
        foreach (Vizualizer vizualizer in VizualizersPath)
        {
            vizualizer.IsEnabled = false;
        }
        foreach (Vizualizer vizualizer in VizualizersCircles)
        {
            vizualizer.IsEnabled = false;
        }

        if (chvi.CombatHitCoverInfos.Count == 0)
        {
            // Without cover, a single piece runs from the start toward the target for the full
            // maxRange. At least one path entry is required.
            VizualizersPath[0].IsEnabled = true;

            VizualizersPath[0].MeshRenderer.transform.localScale = new Vector3(scaleFactor, scaleFactor, maxRange);
            VizualizersPath[0].MeshRenderer.transform.position = startPosition;
            VizualizersPath[0].MeshRenderer.transform.rotation = Quaternion.LookRotation(targetPosition - startPosition, Vector3.up);
            VizualizersPath[0].MeshRenderer.sharedMaterial = (isValid == true) ? matPathValid : matPathInValid;

            return; 
        }

        // Running distance from the start to the current cover, used to give the final piece the
        // range that remains.
        float auxDistance = chvi.CombatHitCoverInfos[0].Distance;

        VizualizersPath[0].IsEnabled = true;

        // The first piece ends at the first cover, with the reported Distance as its length.
        VizualizersPath[0].MeshRenderer.transform.localScale = new Vector3(scaleFactor, scaleFactor, chvi.CombatHitCoverInfos[0].Distance);
        VizualizersPath[0].MeshRenderer.transform.position = startPosition;
        VizualizersPath[0].MeshRenderer.transform.rotation = Quaternion.LookRotation(chvi.CombatHitCoverInfos[0].Position - startPosition, Vector3.up);
        VizualizersPath[0].MeshRenderer.sharedMaterial = (isValid == true) ? matPathValid : matPathInValid;

        bool isSemi = false;

        // Covers are limited to one fewer than the number of path pieces, and one circle is needed
        // per cover used. Example: 3 covers and 3 pieces give passes 0 and 1, and pass 1 already
        // runs to the target, so the third cover gets no piece.
        for (int i = 0; i < chvi.CombatHitCoverInfos.Count && i < VizualizersPath.Count - 1; i++)
        {
            Vector3 p1;
            Vector3 p2;

            float distance = 0.0f;

            // A cover counts as semi-passable when its ChanceOfThrough is anything other than
            // exactly 1.
            isSemi = (chvi.CombatHitCoverInfos[i].ChanceOfThrough != 1.0f);

            if (i == chvi.CombatHitCoverInfos.Count - 1 || i == VizualizersPath.Count - 2)
            {
                p1 = chvi.CombatHitCoverInfos[i].Position;
                p2 = targetPosition;

                distance = Vector3.Magnitude(p2 - p1);

                // The final piece gets the range left over. Example: maxRange 30, first cover at
                // 10 and the next 6 further on gives auxDistance 16, so the last piece from the
                // second cover is 14 long.
                distance = maxRange - auxDistance;
            }
            else
            {
                p1 = chvi.CombatHitCoverInfos[i].Position;
                p2 = chvi.CombatHitCoverInfos[i + 1].Position;

                distance = Vector3.Magnitude(p2 - p1);

                auxDistance += distance;
            }

            VizualizersPath[i + 1].IsEnabled = true;

            VizualizersPath[i + 1].MeshRenderer.transform.localScale = new Vector3(scaleFactor, scaleFactor, distance);
            VizualizersPath[i + 1].MeshRenderer.transform.position = p1;
            VizualizersPath[i + 1].MeshRenderer.transform.rotation = Quaternion.LookRotation(p2 - p1, Vector3.up);
            // Invalid overrides everything. Otherwise this cover's semi flag chooses between the
            // semi-valid and the valid material.
            VizualizersPath[i + 1].MeshRenderer.sharedMaterial = (isValid == true) ? isSemi ? matPathSemiValid : matPathValid : matPathInValid;

            // Each circle sits at its piece's start, which is the cover point.
            VizualizersCircles[i].IsEnabled = true;

            VizualizersCircles[i].MeshRenderer.transform.position = p1;

            VizualizersCircles[i].MeshRenderer.sharedMaterial = (isValid == true) ? isSemi ? matPathSemiValid : matPathValid : matPathInValid;
        }
    }

    public void SetVisible(bool isVisible)
    {
        foreach (Vizualizer vizualizerPath in VizualizersPath)
        {
            vizualizerPath.MeshRenderer.enabled = vizualizerPath.IsEnabled && isVisible;
        }
        foreach (Vizualizer vizualizerCircle in VizualizersCircles)
        {
            vizualizerCircle.MeshRenderer.enabled = vizualizerCircle.IsEnabled && isVisible;
        }
    }
}
