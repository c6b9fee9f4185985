/*
 * Turns a message into a stack of panels under a content transform. Segments wrapped in %list%
 * markers that begin with li_ become list panels, and TryCreateTextAndList turns every other
 * segment into a text panel. Both methods split the message the same way and pass the caller's
 * uiComponents list to UITools.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

public class UIShowComponentManager : MonoBehaviour
{
    static string imageStart = "ti_";
    static string listStart = "li_";

    public static void TryCreateTextAndList(string msg
        , List<UIShowComponentBase> uiComponents
        , RectTransform content
        , GameObject prefabTC
        , GameObject prefabLC
        , GameObject prefabIC
        )
    {

        // Regex.Split keeps captured groups in its result, so "a%list%li_x\ny%list%b" yields "a",
        // "li_x\ny" and "b". Singleline lets the lazy group span newlines. A message that starts
        // with a marker produces a leading empty segment, which still gets a text panel.
        string[] splittemp = Regex.Split(msg, @"%list%(.*?|\n)%list%", RegexOptions.Singleline);
        for (int indexSplit = 0; indexSplit < splittemp.Length; indexSplit++)
        {
            string msgSplit = splittemp[indexSplit];

            if (msgSplit.StartsWith(listStart))
            {
                msgSplit = msgSplit.Substring(listStart.Length);
                // prefabLC must carry a UIShowListComponent, because the as-cast gives null
                // otherwise and the next line dereferences it.
                UIShowListComponent uiList = UITools.CreateAndLinkPanelPrefab<UIShowComponentBase>(prefabLC, content, uiComponents) as UIShowListComponent;
                uiList.gameObject.SetActive(true);
                uiList.ReInit(msgSplit);
            }
            else
            {
                UIShowTextComponent uiText = UITools.CreateAndLinkPanelPrefab<UIShowComponentBase>(prefabTC, content, uiComponents) as UIShowTextComponent;
                uiText.gameObject.SetActive(true);
                uiText.ReInit(msgSplit);
            }
        }
    }

    public static void TryCreateList(string msg
        , List<UIShowComponentBase> uiComponents
        , RectTransform content
        , GameObject prefabLC
        )
    {

        // Uses the same split as above, but text segments are skipped and only li_ segments create
        // list panels.
        string[] splittemp = Regex.Split(msg, @"%list%(.*?|\n)%list%", RegexOptions.Singleline);
        for (int indexSplit = 0; indexSplit < splittemp.Length; indexSplit++)
        {
            string msgSplit = splittemp[indexSplit];

            if (msgSplit.StartsWith(listStart))
            {
                msgSplit = msgSplit.Substring(listStart.Length);
                UIShowListComponent uiList = UITools.CreateAndLinkPanelPrefab<UIShowComponentBase>(prefabLC, content, uiComponents) as UIShowListComponent;
                uiList.gameObject.SetActive(true);
                uiList.ReInit(msgSplit);
            }
        }
    }
}
