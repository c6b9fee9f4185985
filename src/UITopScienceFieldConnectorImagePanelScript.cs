/*
 * Colors the three segments and the arrowhead of a connector between two science fields. ReInit
 * reads both ScienceFieldProgressInfoTop and ScienceFieldProgressInfoBottom, so both must be set
 * first. The enabled arrow color is used only when the top field is finished and the bottom field
 * is locked neither by version nor by demo. Every other case gets the disabled color.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITopScienceFieldConnectorImagePanelScript : MonoBehaviour
{
    [SerializeField]
    public Color ColorEnabled;

    [SerializeField]
    public Color ColorDisabled;

    [SerializeField]
    public Image Image0;

    [SerializeField]
    public Image Image1;

    [SerializeField]
    public Image Image2;

    [SerializeField]
    public Image ImageArrow;


    public ScienceFieldProgressInfo ScienceFieldProgressInfoTop;
    public ScienceFieldProgressInfo ScienceFieldProgressInfoBottom;

    public void ReInit()
    {
        if ( ScienceFieldProgressInfoTop.IsFinished() == true )
        {
            if ( ScienceFieldProgressInfoBottom.ItemSF.IsLockedByVersion == false && ScienceFieldProgressInfoBottom.ItemSF.IsLockedByDemo() == false )
                SetColor( MainManager.Constants.COLOR_SCIENCE_ARROW_ENABLED );
            else
                SetColor( MainManager.Constants.COLOR_SCIENCE_ARROW_DISABLED );
        }
        else
        { 
            SetColor( MainManager.Constants.COLOR_SCIENCE_ARROW_DISABLED );
        }
    }

    public void SetColor( Color color )
    {
        Image0.color = color;
        Image1.color = color;
        Image2.color = color;
        ImageArrow.color = color;
    }
}
