/*
 * Builds the visible arc of a projectile flight path and the circle marking where it lands. A
 * visualize call samples TFlightPath at fixed time steps, keeping 2D points in the path's own
 * plane while walking the matching world positions. It stops at the first physics hit on the
 * artillery target layer, or at the first crossing of a given plane, and places the circle there.
 * It then hands Points to TerrainMeshCreator, whose mesh uses the static quad tables. Init creates
 * the per-instance mesh and material that SetColor and Destroy rely on. SetActive and SetNull
 * toggle the GameObject, guarded by isActive.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class VisualizerFlightPath : MonoBehaviour
{
    public enum TYPE
    {
        NEW_MATERIAL,
        SHARED_MATERIAL,
    }

    [SerializeField]
    public MeshRenderer MeshRenderer;
    [SerializeField]
    public MeshFilter MeshFilter;
    [SerializeField]
    public Material Material;
    [SerializeField]
    public Material MaterialCombatThrowValid;
    [SerializeField]
    public Material MaterialCombatThrowInvalid;

    public int MeshIterations = 30;
    /// <summary>
    /// Scales both the sampling time step and the back-off before the end point, so larger values
    /// give longer segments and a longer final piece.
    /// </summary>
    public float Divider = 1;

    /// <summary>
    /// Starts true to match an active GameObject. SetActive and SetNull only act when the state
    /// actually changes.
    /// </summary>
    private bool isActive = true;

    //Circle Code
    [SerializeField]
    private MeshRenderer meshRendererCircle;
    [SerializeField]
    private Transform transformCircle;

    public float Scale = 1.0f;

    /// <summary>
    /// Two triangles, 0-1-2 and 0-2-3, that together cover the four-corner quad in VERTICES.
    /// </summary>
    public static int[] INDICES = new int[] { 0, 1, 2, 0, 2, 3 };
    /// <summary>
    /// One quad per path segment, set in the static constructor; UVSA is the arrow head of the last
    /// segment.
    /// </summary>
    public static Vector3[] VERTICES;
    public static Vector3[] NORMALS;
    /// <summary>
    /// Body segments map to the v range 0.9 to 1 of the texture, leaving the 0 to 0.9 band to UVSA.
    /// </summary>
    public static Vector2[] UVS;
    public static Vector2[] UVSA;

    public TFlightPath FlightPath;
    /// <summary>
    /// The path sampled in its own plane (x forward, y up), as TFlightPath.GetPointAtTime gives it.
    /// </summary>
    public List<Vector2> Points;
    public Vector3 HitPoint;

    /// <summary>
    /// Lifts the target circle off the surface it marks.
    /// </summary>
    [SerializeField]
    private Vector3 offsetCircle = new Vector3(0, 0.05f, 0);

    static VisualizerFlightPath()
    {
        // A 2 by 2 square lying in the x-z plane at height 1, with every normal pointing straight
        // up.
        VERTICES = new Vector3[] { new Vector3(0, 1, 0), new Vector3(0, 1, 2), new Vector3(2, 1, 2), new Vector3(2, 1, 0) };
        NORMALS = new Vector3[] { new Vector3(0, 1, 0), new Vector3(0, 1, 0), new Vector3(0, 1, 0), new Vector3(0, 1, 0) };
        UVS = new Vector2[] { new Vector2(1, 1), new Vector2(1, 0.9f), new Vector2(0, 0.9f), new Vector2(0, 1) };
        UVSA = new Vector2[] { new Vector2(1, 0.9f), new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 0.9f) };
    }

    public VisualizerFlightPath()
    {
        // Points exists before any visualize call, so Clear and Add never meet a null list.
        Points = new List<Vector2>();
        HitPoint = Vector3.zero;
    }

    public void Init()
    {
        // A fresh mesh and a copy of Material give this instance its own geometry and color
        // without touching the shared asset. Destroy releases both.
        MeshFilter.mesh = new Mesh();
        MeshRenderer.material = new Material(Material);
        SetColor(Color.black);
    }

    public void Destroy()
    {
        // Objects created at runtime are not released with the GameObject, so they are destroyed
        // explicitly here. This includes the circle material instantiated by reading
        // meshRendererCircle.material.
        DestroyImmediate(MeshFilter.mesh);
        DestroyImmediate(MeshRenderer.material);
        DestroyImmediate(meshRendererCircle.material);
    }

    public void SetActive()
    {
        if (isActive) { return; }

        isActive = true;
        gameObject.SetActive(true);

        // Each reactivation starts from TFlightPath.Null(), so a path from before the last SetNull
        // is not drawn again.
        FlightPath = TFlightPath.Null();
    }

    public void Visualize()
    {
        TerrainMeshCreator.VisualizeFlightPath(this);
    }

    public void SetColor(Color color)
    {
        MeshRenderer.material.SetColor("_Color", color);
        meshRendererCircle.material.SetColor("_Color", color);
    }

    public void VisualizeWithRayCast(List<Collider> collidersToIgnore, float spreadFactor)
    {
        Points.Clear();

        Vector2 p1 = Vector2.zero;
        Vector2 p2 = Vector2.zero;

        Vector3 v1 = FlightPath.Position;
        Vector3 v2 = FlightPath.Position;

        // Default circle spot is the intended target. A ray hit below moves it to the actual
        // impact point.
        transformCircle.position = FlightPath.PositionTarget + offsetCircle;

        RaycastHit hit;

        float pointDistance = 20.0f;
        // Time per sample is chosen so each step covers about 0.12 * 20 = 2.4 * Divider units at
        // FlightPath.Speed. Example: Divider 1 and Speed 40 give 0.06, so the 349 samples reach
        // time 20.94.
        float stepSize = 0.12f * Divider * (pointDistance / FlightPath.Speed);

        // Listed colliders are excluded from the raycasts until the matching StopColliderIgnore
        // call after the loop.
        CombatManager.StartColliderIgnore(collidersToIgnore);

        // Each pass moves the previous sample into p1 and v1 and samples the next one. The first
        // segment therefore runs from the local origin and from FlightPath.Position.
        for (int i = 1, len = 350; i < len; i++)
        {
            float index = i;

            p1 = p2;
            p2 = TFlightPath.GetPointAtTime(FlightPath, i * stepSize);

            v1 = v2;
            v2 = TFlightPath.GetGlobalPositionAtTime(FlightPath, i * stepSize);

            Vector3 d = (v2 - v1);

            Ray ray = new Ray(v1, d);

            float magn = d.magnitude;

            // Ray length is the segment length, so only a hit within this one segment counts.
            if (Physics.Raycast(ray, out hit, magn, (int)MainManager.Constants.LAYERMASK_PLAYER_ARTILLERY_TARGET))
            {
                HitPoint = hit.point;

                float distB = Vector3.Magnitude(v1 - hit.point);
                // The hit's fraction along the 3D segment is carried over to the 2D segment.
                // Example: segment length 2.4 with the hit 0.6 from v1 gives 0.25, so newPosition
                // = p1 + direction * 0.6.
                float percentageB = distB / magn;

                Vector2 newPosition = p1 + (p2 - p1).normalized * magn * percentageB;

                Vector2 prePt = Points.Count == 0 ? p1 : Points[Points.Count - 1];

                // A point 2 * Divider back from the end, along the direction from the last stored
                // point to p2, gives the final piece a fixed length for the arrow head. If nothing
                // has been stored yet, that direction is measured from p1.
                Points.Add(newPosition - (p2 - prePt).normalized * 2.0f * Divider);
                Points.Add(newPosition);

                transformCircle.position = hit.point + offsetCircle;

                break;
            }
            else
            {
                // Without a hit, only each segment's start is stored, because its end becomes the
                // next start. The last pass stores both ends so the path reaches its final sample.
                if (i == len - 1)
                {
                    Points.Add(p1);
                    Points.Add(p2);

                    break;
                }
                else
                {
                    Points.Add(p1);
                }
            }
        }

        float distCircle = Vector3.Distance(HitPoint, FlightPath.Position);
        // 0.017453292 converts degrees to radians, so spreadFactor is an angle in degrees and the
        // circle's radius is twice the arc it sweeps at this distance. Example: distance 50 and
        // spread 1 give 50 * 0.01745 * 2 = 1.745, so the circle is 3.49 across.
        float rotationalRange = distCircle * 0.017453292f * spreadFactor * 2.0f;

        transformCircle.localScale = new Vector3(rotationalRange * 2, transformCircle.localScale.y, rotationalRange * 2);

        CombatManager.StopColliderIgnore(collidersToIgnore);

        TerrainMeshCreator.VisualizeFlightPathPoints(this);
    }
    public void ReInitCombatThrowMaterial(bool isValid)
    {
        // Assigns the shared asset directly, without making a per-renderer copy.
        MeshRenderer.sharedMaterial = isValid == true ? MaterialCombatThrowValid : MaterialCombatThrowInvalid;
    }
    /// <summary>
    /// Same sampling as VisualizeWithRayCast, but the end is the first crossing of an infinite
    /// plane rather than a physics hit, so no colliders are involved and the circle stays at the
    /// planned target.
    /// </summary>
    public void VisualizeWithOutRayCastToEnd(Vector3 planePoint, Vector3 planeNormal)
    {
        Points.Clear();

        Vector2 p1 = Vector2.zero;
        Vector2 p2 = Vector2.zero;

        Vector3 v1 = FlightPath.Position;
        Vector3 v2 = FlightPath.Position;

        transformCircle.position = FlightPath.PositionTarget + offsetCircle;

        float pointDistance = 20.0f;
        float stepSize = 0.12f * Divider * (pointDistance / FlightPath.Speed);

        int iterations = 350;

        Plane plane = new Plane(planeNormal.normalized, planePoint);
        for (int i = 1, len = iterations; i < len; i++)
        {
            float index = i;

            p1 = p2;
            p2 = TFlightPath.GetPointAtTime(FlightPath, i * stepSize);

            v1 = v2;
            v2 = TFlightPath.GetGlobalPositionAtTime(FlightPath, i * stepSize);

            Vector3 d = (v2 - v1);

            Ray ray = new Ray(v1, d);

            float magn = d.magnitude;

            float intersectableDist = 0.0f;

            // Ray normalizes its direction, so intersectableDist is in world units and can be
            // compared with the segment length magn. The call returns false when the plane is
            // behind or parallel to the segment.
            if (plane.Raycast(ray, out intersectableDist))
            {
                //No intersection to the end of the flightPath, then it has to be intersecting later
                if (intersectableDist > magn) { Points.Add(p1); continue; }

                // The split fraction is measured to the intersection along this segment.
                float distB = intersectableDist;
                float percentageB = distB / magn;

                Vector2 newPosition = p1 + (p2 - p1).normalized * magn * percentageB;

                Vector2 prePt = Points.Count == 0 ? p1 : Points[Points.Count - 1];

                Points.Add(newPosition - (p2 - prePt).normalized * 2.0f * Divider);
                Points.Add(newPosition);

                transformCircle.position = FlightPath.PositionTarget + offsetCircle;

                break;
            }
            else
            {
                if (i == len - 1)
                {
                    Points.Add(p1);
                    Points.Add(p2);

                    break;
                }
                else
                {
                    Points.Add(p1);
                }
            }
        }


        TerrainMeshCreator.VisualizeFlightPathPoints(this);
    }

    public void SetNull()
    {
        if (!isActive) { return; }

        isActive = false;
        // Hides the whole object, circle included. SetActive reverses this and resets FlightPath.
        gameObject.SetActive(false);
    }
    public void SetVisible(bool isVisible)
    {
        // Affects the path mesh only. The circle renderer keeps its state.
        MeshRenderer.enabled = isVisible;
    }
}
