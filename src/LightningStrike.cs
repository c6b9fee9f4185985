/*
 * Shows a ground lightning bolt. Trigger turns the object toward the camera and builds a vertical
 * chain of bolt segments from one end piece and randomly chosen straight pieces. Update then fades
 * the light and the segments' alpha along two curves as the lifetime timer advances.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningStrike : MonoBehaviour
{
    [SerializeField]
    private Light Light;
    [SerializeField]
    private AnimationCurve ACLightItensity;
    [SerializeField]
    private AnimationCurve ACLightingStrikeItensity;

    [SerializeField]
    private SyncTimerCoolDown SyncTimerCDLifeTime = new SyncTimerCoolDown(1);
    [SerializeField]
    private List<MeshRenderer> MeshRenderersLightingBolts = new List<MeshRenderer>();
    [SerializeField]
    private List<LightingPlaneInfo> LightingPlaneInfosStraight = new List<LightingPlaneInfo>();
    [SerializeField]
    private List<LightingPlaneInfo> LightingPlaneInfosEnd = new List<LightingPlaneInfo>();

    [SerializeField]
    public float Scale = 8;
    [SerializeField]
    public float ScaleValue = 2048;
    [SerializeField]
    public float yOffset = -1f;
    
    private void Update()
    {
        SyncTimerCDLifeTime.UpdateAsync();
        // The curve result is tripled, and an intensity of exactly zero switches the light off.
        Light.intensity = ACLightItensity.Evaluate(SyncTimerCDLifeTime.GetValue01())*3;
        Light.enabled = !(Light.intensity == 0);
        foreach (MeshRenderer m in MeshRenderersLightingBolts)
        {
            // In Unity, reading .material gives each renderer its own material instance, so the
            // alpha set here does not change the shared materials assigned in Trigger.
            m.material.SetColor("_Color", new Color(1, 1, 1, ACLightingStrikeItensity.Evaluate(SyncTimerCDLifeTime.GetValue01())));
        }
    }

    private int oldStartIndex;
    public bool trigger;

    public void Trigger(int seed)
    {
        // Restarting the lifetime timer replays both curves from the start.
        SyncTimerCDLifeTime.SetMin();
        FaceToCamera();

        // The random picks below are made between TRandom.InitState(seed) and RestoreState.
        TRandom.InitState(seed);
        int index = UnityEngine.Random.Range(0, LightingPlaneInfosEnd.Count);

        // Avoids repeating the previous end piece by stepping one down, with wrapping. With four
        // pieces and a last index of 2, a roll of 2 becomes 1; with a last index of 0, a roll of 0
        // becomes 3.
        if(index == oldStartIndex)
        {
            index = index == 0 ? LightingPlaneInfosEnd.Count-1 : index - 1;
        }
        
        oldStartIndex = index;
        LightingPlaneInfo l0 = LightingPlaneInfosEnd[index];
        MeshRenderersLightingBolts[0].sharedMaterial = l0.Material;
        MeshRenderersLightingBolts[0].transform.localScale = new Vector3(Scale, Scale, Scale);
        MeshRenderersLightingBolts[0].transform.localPosition = new Vector3(0, Scale + yOffset, 0);

        // Offsets are in units of ScaleValue and centred by subtracting 0.5, so with ScaleValue
        // 2048 a TopOffset of 1536 gives -0.25. Each segment adds its bottom offset and then
        // subtracts its top offset, so each piece's x follows on from the one below. The value is
        // multiplied by 2·Scale, which is 16 at Scale 8.
        float lastTopOffset = -(l0.TopOffset / ScaleValue - .5f);
        for (int i = 1; i < MeshRenderersLightingBolts.Count; i++)
        {
            LightingPlaneInfo l = LightingPlaneInfosStraight[UnityEngine.Random.Range(0, LightingPlaneInfosStraight.Count)];
            MeshRenderersLightingBolts[i].sharedMaterial = l.Material;
            MeshRenderersLightingBolts[i].transform.localScale = new Vector3(Scale, Scale, Scale);
            lastTopOffset += (l.BottomOffSet / ScaleValue - .5f);
            // Segment i sits 2·Scale higher than segment i−1, and segment 0 sits at Scale +
            // yOffset.
            MeshRenderersLightingBolts[i].transform.localPosition = new Vector3(lastTopOffset * (Scale * 2), Scale + Scale * 2 * i + yOffset, 0);

            lastTopOffset -= (l.TopOffset / ScaleValue - .5f);
        }

        TRandom.RestoreState();
    }

    /// <summary>
    /// Only the yaw toward the camera is kept, so the bolt turns to face it but stays upright.
    /// </summary>
    private void FaceToCamera()
    {
        Vector3 v = this.transform.position - MainManager.MainCamera.transform.position;
        Quaternion q = Quaternion.LookRotation(v);
        Vector3 eu = q.eulerAngles;
        this.transform.localRotation = Quaternion.Euler(0, eu.y, 0);
    }

    [System.Serializable]
    public class LightingPlaneInfo
    {
        public Material Material;
        public float TopOffset;
        public float BottomOffSet;
    }
}
