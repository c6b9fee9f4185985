/*
 * Shows the main owner's current research: a slot for each science point type the current field
 * uses, a list of the NPCs working on those types, and a project line with the total speed. Init
 * creates one hidden slot for each DataBaseSP entry. ReInitFromSet shows the matching slots and
 * adds up their height, then ReInitFromNpcChange places and fills the NPC list below them. NPC
 * slots are pooled, growing when needed and hidden rather than destroyed. While the science
 * panel's shift hider is active, Update rewrites the speed text every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopScienceCurrentInfoPanelScript : MonoBehaviour
{
    #region Serialized

    [SerializeField]
    private GameObject prefabUITopScienceCurrentInfoSlotPanel;

    [SerializeField]
    private Transform uiTopScienceCurrentInfoSlotsContent;

    [SerializeField]
    private GameObject prefabNpcSlot;

    [SerializeField]
    private Transform npcSlotsContent;

    [SerializeField]
    private RectTransform rectTransformNpcsContentView;

    [SerializeField]
    private RectTransform rectTransformNpcsContent;

    [SerializeField]
    private RectTransform rectTransformNpcsContentSlots;

    [SerializeField]
    private GameObject goProject;

    [SerializeField]
    private UILanguageText textProject;

    [SerializeField]
    private TextMeshProUGUI textProjectModifier;

    [SerializeField]
    private UILanguageText textNothing;

    List<UITopScienceCurrentInfoSlotPanelScript> uiTopScienceCurrentInfoSlotPanelScripts = new List<UITopScienceCurrentInfoSlotPanelScript>();

    List<UIScienceScienceNpcSlotPanelScript> uiScienceScienceNpcSlotPanelScripts = new List<UIScienceScienceNpcSlotPanelScript>();

    /// <summary>
    /// Height added for each visible point slot when placing the NPC list below the slots.
    /// </summary>
    [SerializeField]
    int lengthYPointPanel = 110;

    #endregion

    #region NonSerialized

    /// <summary>
    /// Rebuilt on every ReInitFromNpcChange. An NPC returned for several types is added once per
    /// type.
    /// </summary>
    List<Npc> npcsResearching = new List<Npc>();

    #endregion

    #region Public

    /// <summary>
    /// The templates are deactivated so they never show. Old slots are destroyed and the lists
    /// cleared, so calling Init again starts fresh. NPC slots are not recreated here;
    /// ReInitFromNpcChange creates them on demand.
    /// </summary>
    public void Init()
    {
        this.prefabUITopScienceCurrentInfoSlotPanel.gameObject.SetActive( false );
        this.prefabNpcSlot.gameObject.SetActive( false );

        foreach ( UITopScienceCurrentInfoSlotPanelScript uitopsc in uiTopScienceCurrentInfoSlotPanelScripts )
                DestroyImmediate( uitopsc.gameObject );

        foreach ( UIScienceScienceNpcSlotPanelScript uitopnpc in uiScienceScienceNpcSlotPanelScripts )
                DestroyImmediate( uitopnpc.gameObject );

        this.uiTopScienceCurrentInfoSlotPanelScripts.Clear();
        this.uiScienceScienceNpcSlotPanelScripts.Clear();

        foreach ( KeyValuePair<int, ItemSP> ki in ItemDataBase.DataBaseSP )
        {
            UITopScienceCurrentInfoSlotPanelScript uiTopScienceCurrentInfoSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UITopScienceCurrentInfoSlotPanelScript>( this.prefabUITopScienceCurrentInfoSlotPanel, this.uiTopScienceCurrentInfoSlotsContent, uiTopScienceCurrentInfoSlotPanelScripts);
            uiTopScienceCurrentInfoSlotPanelScript.Init( ki.Value );
            // Every slot starts hidden, and ReInitFromSet decides which ones show.
            uiTopScienceCurrentInfoSlotPanelScript.gameObject.SetActive( false );
        }
    }

    public void ReInitFromSet()
    {
        ScienceFieldProgressInfo scienceFieldProgressInfo = MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoMain();

        // With no current field, the project line is hidden, the nothing text shows and every slot
        // is hidden. The NPC view's position and size are left unchanged.
        if ( scienceFieldProgressInfo == null )
        {
            this.goProject.SetActive( false );
            this.textNothing.SetEnabled( true );

            foreach ( UITopScienceCurrentInfoSlotPanelScript uitopsc in uiTopScienceCurrentInfoSlotPanelScripts )
            {
                uitopsc.gameObject.SetActive( false );
            }

            foreach ( UIScienceScienceNpcSlotPanelScript uitopnpc in uiScienceScienceNpcSlotPanelScripts )
            {
                uitopnpc.gameObject.SetActive( false );
            }

            return;
        }

        this.textNothing.SetEnabled( false );
        
        // Starts at a margin of 7 and grows by lengthYPointPanel for each matching point. Example:
        // two needed types at the default 110 give 227, and the NPC view moves to y = -227.
        int lengthY = 7;

        foreach ( UITopScienceCurrentInfoSlotPanelScript uitopsc in uiTopScienceCurrentInfoSlotPanelScripts )
        {
            uitopsc.gameObject.SetActive( false );
            // Clearing IsActive stops the slot's per-frame ReInit while it is hidden.
            uitopsc.IsActive = false;

            // Every update info is compared, so a type that appeared twice would add its height
            // twice.
            foreach ( ScienceFieldProgressInfo.SciencePointUpdateInfo scipoint in scienceFieldProgressInfo.SciencePointUpdateInfos )
            {
                if ( scipoint.ScienceType == uitopsc.ScienceType )
                {
                    uitopsc.gameObject.SetActive( true );
                    uitopsc.IsActive = true;
                    uitopsc.ReInit();

                    lengthY += lengthYPointPanel;
                }
            }
        }

        this.rectTransformNpcsContentView.anchoredPosition = new Vector2( this.rectTransformNpcsContentView.anchoredPosition.x, -lengthY );

        ReInitFromNpcChange(lengthY);
    }

    /// <summary>
    /// length is the height already used above the list. The main owner's totals are read by
    /// indexer, so an entry for NTSettings.MAIN_OWNER_ID must exist.
    /// </summary>
    public void ReInitFromNpcChange(int length)
    {
        ScienceFieldProgressInfosTotal scienceFieldProgressInfosTotal = MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID];

        this.npcsResearching.Clear();

        // All slots are checked, hidden or not, so NPCs on any type are collected.
        foreach ( UITopScienceCurrentInfoSlotPanelScript uitopsc in uiTopScienceCurrentInfoSlotPanelScripts )
        {
            List<Npc> list = scienceFieldProgressInfosTotal.GetNpcsCurrentlyWorkingOnSciencePoint( uitopsc.ScienceType);

            foreach ( Npc npc in list )
            {
                this.npcsResearching.Add( npc);
            }
        }

        // The pool only grows, until there are at least as many slots as NPCs. Slots left over
        // from earlier calls stay for reuse.
        while ( this.npcsResearching.Count > this.uiScienceScienceNpcSlotPanelScripts.Count )
        {
            UITools.CreateAndLinkPanelPrefab<UIScienceScienceNpcSlotPanelScript>( this.prefabNpcSlot, this.npcSlotsContent, this.uiScienceScienceNpcSlotPanelScripts);
        }


        foreach ( UIScienceScienceNpcSlotPanelScript uitopnpc in uiScienceScienceNpcSlotPanelScripts )
        {
            uitopnpc.gameObject.SetActive( false );
        }

        // Starts at -7 and adds 65 per NPC. Example: three NPCs give 188.
        int rectYSize = -7;

        for ( int i = 0; i < npcsResearching.Count; i++ )
        {
            uiScienceScienceNpcSlotPanelScripts[i].gameObject.SetActive( true );
            uiScienceScienceNpcSlotPanelScripts[i].ReInit( npcsResearching[i] );

            rectYSize += 65;
        }

        // The view height is capped at 640 minus the height above it. Example: with length 227 the
        // cap is 413, so 3 NPCs use 188, while 8 NPCs (513) are cut to 413. The clamp keeps the
        // height at 0 or more when there are no NPCs (-7) or when length exceeds 640.
        int rectYSizemax = 640 - length;
        int rectYSizeselected = rectYSizemax < rectYSize ? rectYSizemax : rectYSize;

        this.rectTransformNpcsContentView.sizeDelta = new Vector2( this.rectTransformNpcsContentView.sizeDelta.x, Mathf.Clamp( rectYSizeselected, 0f, float.MaxValue ) );
        // The slots container is rebuilt first, so its height is current before it is copied to
        // the content. The view and content are rebuilt afterwards.
        LayoutRebuilder.ForceRebuildLayoutImmediate( this.rectTransformNpcsContentSlots );
        this.rectTransformNpcsContent.sizeDelta = new Vector2( this.rectTransformNpcsContent.sizeDelta.x, this.rectTransformNpcsContentSlots.sizeDelta.y );
        LayoutRebuilder.ForceRebuildLayoutImmediate( this.rectTransformNpcsContentView );
        LayoutRebuilder.ForceRebuildLayoutImmediate( this.rectTransformNpcsContent );

        // The project line stays hidden unless a branch below applies. Cross plus team is tested
        // first, so the combined case wins. A single project shows only when someone is
        // researching. Speed is shown as a rounded percent, so 1.25 becomes 125.
        this.goProject.SetActive( false);

        bool isCross = scienceFieldProgressInfosTotal.IsCrossProject();
        bool isTeam = scienceFieldProgressInfosTotal.IsTeamProject();

        float speeed = scienceFieldProgressInfosTotal.CurrentSpeed;
       

        if ( isCross  && isTeam )
        {
            this.goProject.SetActive(true);
            this.textProject.SetKey( "ui_technology_modifier_crossteamproject" );
            this.textProjectModifier.text = LanguageManager.GetEntry( "ui_technology_modifier_totalspeed" )  + " " + ( Mathf.RoundToInt( 100f * speeed ) ) + " % " ;
        }
        else if ( isCross  )
        {
            this.goProject.SetActive(true);
            this.textProject.SetKey( "ui_technology_modifier_crossproject" );
            this.textProjectModifier.text = LanguageManager.GetEntry( "ui_technology_modifier_totalspeed" )  + " " + ( Mathf.RoundToInt( 100f * speeed ) ) + "%" ;
        }
        else if ( isTeam )
        {
            this.goProject.SetActive(true);
            this.textProject.SetKey( "ui_technology_modifier_teamproject" );
            this.textProjectModifier.text = LanguageManager.GetEntry( "ui_technology_modifier_totalspeed" )  + " " + ( Mathf.RoundToInt( 100f * speeed ) ) + "%" ;
        }
        else if ( this.npcsResearching.Count != 0 )
        {
            this.goProject.SetActive(true);
            this.textProject.SetKey( "ui_technology_modifier_singleproject" );
            this.textProjectModifier.text = LanguageManager.GetEntry( "ui_technology_modifier_totalspeed" )  + " " + ( Mathf.RoundToInt( 100f * speeed ) ) + "%" ;
        }
    }

    #endregion

    #region Private

    /// <summary>
    /// While no totals exist or the panel is hidden, it returns at once. Otherwise it rewrites the
    /// speed text even when goProject is hidden.
    /// </summary>
    private void Update()
    {
        if ( MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict.Count == 0 )
            return;

        if ( !MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.uiShiftHider.IS_ACTIVE )
            return;

        ScienceFieldProgressInfosTotal scienceFieldProgressInfosTotal = MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID];

        float speeed = scienceFieldProgressInfosTotal.CurrentSpeed;
        this.textProjectModifier.text = LanguageManager.GetEntry( "ui_technology_modifier_totalspeed" )  + " " + ( Mathf.RoundToInt( 100f * speeed ) ) + "%" ;
    }

    #endregion
}
