/*
 * Shows either a localized entry looked up by key or a literal string on a TextMeshPro label. The
 * key is kept so ResetEntry can look it up again, and SetText clears the key so later refreshes
 * leave the literal text alone.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILanguageText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private string language_key;

    [SerializeField]
    private bool IS_USE_KEY_COLOR;

    public void InitFromUIManager()
    {
        // Replaces the serialized reference with the component on this GameObject; if there is
        // none, every other method leaves the label untouched.
        text = GetComponent<TextMeshProUGUI>();
    }

    public void ResetEntry()
    {
        if (text != null)
        {
            // With an empty key the label keeps whatever it shows, which is what SetText relies
            // on.
            if (!string.IsNullOrEmpty(language_key))
            {
                if (IS_USE_KEY_COLOR)
                {
                    text.text = LanguageManager.ReplaceColors(LanguageManager.GetEntry(language_key), true, MainManager.Constants.COLOR_KEY_TEXT);
                }
                else
                {
                    text.text = LanguageManager.GetEntry(language_key);
                }
                
            }
        }
    }

    public void SetKey(string key)
    {
        language_key = key;

        ResetEntry();
    }

    public void SetText(string txt)
    {
        language_key = string.Empty;
        if (text != null)
        {
            text.text = txt;
        }
    }

    public void SetColor(Color color)
    {
        if (text != null)
        {
            text.color = color;
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        if (text != null)
        {
            text.enabled = isEnabled;
        }
    }
}
