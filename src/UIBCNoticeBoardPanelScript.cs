/// <summary>
/// Holds three notice board sub-panels and shows only the one that matches the bound board's define
/// type: community room, hospital room or prison. Init must run once before ReInit so the hospital
/// and prison panels are set up; the community-room panel has no Init. ReInit hides all three
/// first, so a board of any other type leaves none of them visible.
/// </summary>
public class UIBCNoticeBoardPanelScript : UnityEngine.MonoBehaviour
{
    public BuildComponentNoticeBoard BuildComponent;

    [UnityEngine.SerializeField]
    public UIBCNoticeboardNBPanelScript UIBCNoticeboardNBPanelScript = new UIBCNoticeboardNBPanelScript();
    [UnityEngine.SerializeField]
    public UIBCNoticeboardMBPanelScript UIBCNoticeboardMBPanelScript = new UIBCNoticeboardMBPanelScript();
    [UnityEngine.SerializeField]
    public UIBCNoticeboardPBPanelScript UIBCNoticeboardPBPanelScript = new UIBCNoticeboardPBPanelScript();

    public void Init()
    {
        this.UIBCNoticeboardMBPanelScript.Init();
        this.UIBCNoticeboardPBPanelScript.Init();
    }

    public void ReInit(BuildComponentNoticeBoard b)
    {
        this.BuildComponent = b;

        // All panels are hidden before the matching one is shown, so moving between boards of
        // different types never leaves two panels active.
        this.UIBCNoticeboardNBPanelScript.gameObject.SetActive(false);
        this.UIBCNoticeboardMBPanelScript.gameObject.SetActive(false);
        this.UIBCNoticeboardPBPanelScript.gameObject.SetActive(false);

        if (b.DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.COMMUNITY_ROOM)
        {
            this.UIBCNoticeboardNBPanelScript.gameObject.SetActive(true);
            this.UIBCNoticeboardNBPanelScript.ReInit(this.BuildComponent);
        }
        else if (b.DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM)
        {
            this.UIBCNoticeboardMBPanelScript.gameObject.SetActive(true);
            this.UIBCNoticeboardMBPanelScript.ReInit(this.BuildComponent);
        }
        else if (b.DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.PRISON)
        {
            this.UIBCNoticeboardPBPanelScript.gameObject.SetActive(true);
            this.UIBCNoticeboardPBPanelScript.ReInit(this.BuildComponent);
        }
    }
}
