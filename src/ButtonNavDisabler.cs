/*
 * Editor-time tool that applies bulk UI settings to matching components gathered from this object
 * with Tools.GetAllComponentsOfType. Three inspector flags are one-shot commands, each reset
 * before its work so it runs once per tick. They add UITextMeshTools to texts, turn raycasting on
 * for tutorial hint panels, and run a main pass. The main pass switches off navigation on buttons,
 * sliders and scrollbars, stops texts from being raycast targets, and recolors check-mark images.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ButtonNavDisabler : MonoBehaviour 
{
    /// <summary>
    /// Triggers the main pass on the next Update.
    /// </summary>
    public bool Start;
    /// <summary>
    /// Images showing exactly this sprite are recolored to colorSpriteCheckMarkOn; left empty, no
    /// image is recolored.
    /// </summary>
    [SerializeField] private Sprite spriteCheckMarkOn;
    [SerializeField] private Color colorSpriteCheckMarkOn;
	public bool StartTextMeshToolAdd;
	public bool StartTutoriallTips;
    private void TextMeshToolAdd()
    {
	    List<TextMeshProUGUI> textmeshes = new List<TextMeshProUGUI>();
	    Tools.GetAllComponentsOfType<TextMeshProUGUI>(transform, textmeshes);
	    Debug.Log("Texts: " + textmeshes.Count);

	    foreach (var textmesh in textmeshes)
	    {
		    UITextMeshTools textMeshTools = textmesh.GetComponent<UITextMeshTools>();
		    // Adds only where missing, so running the command again does not stack components.
		    if (textMeshTools == null)
		    {
			    textmesh.gameObject.AddComponent<UITextMeshTools>();
		    }
	    }
    }

    public void TutoriallTipRayCastOn()
    {
	    List<UITutorialHintPanelScript>  tutorialTipPanels = new List<UITutorialHintPanelScript>();
	    Tools.GetAllComponentsOfType<UITutorialHintPanelScript>(transform, tutorialTipPanels);
	    Debug.Log("Tutorial hints: " + tutorialTipPanels.Count);
	    foreach (var tutoriallTipPanel in tutorialTipPanels)
	    {
		    var img = tutoriallTipPanel.GetComponent<Image>();
		    // Panels without an Image are skipped; the log shows the raycast state before and
		    // after.
		    if (img != null)
		    {
			    bool before = img.raycastTarget;
			    img.raycastTarget = true;
			    Debug.Log("Tutorial hints: " + tutoriallTipPanel + " - " + before + " | " + img.raycastTarget);
		    }
	    }
    }
    
    private void Update()
    {
	    // These two commands run before the Start check, so they work whether or not Start is set.
	    if (StartTextMeshToolAdd)
	    {
		    StartTextMeshToolAdd = false;
		    TextMeshToolAdd();
	    }
	    
	    if (StartTutoriallTips)
	    {
		    StartTutoriallTips = false;
		    TutoriallTipRayCastOn();
	    }
	    
        if (!Start)
        {
            return;
        }

        Start = false;
        
        
        List<Button> buttons = new List<Button>();
        Tools.GetAllComponentsOfType<Button>(transform, buttons);
        Debug.Log("Buttons: " + buttons.Count);
        foreach (var button in buttons)
        {
            // navigation is a struct property, so it is copied, changed and assigned back;
            // changing the copy alone would have no effect.
            var nav = button.navigation;
            nav.mode = Navigation.Mode.None;
            button.navigation = nav;
        }
        List<Slider> sliders = new List<Slider>();
        Tools.GetAllComponentsOfType<Slider>(transform, sliders);
        Debug.Log("Sliders: " + sliders.Count);
        foreach (var button in sliders)
        {
            var nav = button.navigation;
            nav.mode = Navigation.Mode.None;
            button.navigation = nav;
        }
        List<Scrollbar> scrollbars = new List<Scrollbar>();
        Tools.GetAllComponentsOfType<Scrollbar>(transform, scrollbars);
        Debug.Log("Scrollbars: " + scrollbars.Count);
        foreach (var scroll in scrollbars)
        {
            var nav = scroll.navigation;
            nav.mode = Navigation.Mode.None;
            scroll.navigation = nav;
        }
        
        List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();
        Tools.GetAllComponentsOfType<TextMeshProUGUI>(transform, texts);
        Debug.Log("Texts: " + texts.Count);
        foreach (var text in texts)
        {
            // Texts stop being raycast targets, so pointer events pass through them.
            text.raycastTarget = false;
        }
        
        List<Image> images = new List<Image>();
        Tools.GetAllComponentsOfType<Image>(transform, images);
        foreach (var img in images)
        {
            // The null check stops images with no sprite from matching an unassigned field.
            if (img.sprite == spriteCheckMarkOn && spriteCheckMarkOn != null)
            {
                img.color = colorSpriteCheckMarkOn;
            }
        }
    }


}
