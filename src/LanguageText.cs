/*
 * Keeps a UILabel's text in step with the current language. Each enabled instance joins a shared
 * static list and looks up its key when enabled. RefreshAllText then re-applies every listed label
 * and raises OnTextRefreshed.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UILabel))]
public class LanguageText : MonoBehaviour {
    public string prefix;
    public string suffix;
    public string key;
    UILabel mLabel;
    string defaultText;
    Vector3 startPos;
    /// <summary>
    /// Shared by all instances and created by the first OnEnable, so RefreshAllText does nothing
    /// until some label has been enabled.
    /// </summary>
    static List<LanguageText> activeText;

    public delegate void TextRefreshed();
    public static event TextRefreshed OnTextRefreshed;

    void Awake() {
        mLabel = GetComponent<UILabel>();
        defaultText = mLabel.text;
        startPos = transform.localPosition;
    }

    void OnEnable() {
        if (activeText == null)
            activeText = new List<LanguageText>();

        activeText.Add(this);
        RefreshText();
    }

    void OnDisable() {
        activeText.Remove(this);
    }

    public void RefreshText() {
        string newText = LanguageDictionary.GetText(key);
        if (newText != null) {
            // A null or empty translation leaves the label's text unchanged, so prefix and suffix
            // are only added around a real translation.
            if (newText != string.Empty && newText != null) {
                mLabel.text = prefix + newText + suffix;
            }
        }
    }

    public static void RefreshAllText() {
        if (activeText == null)
            return;

        activeText.ForEach(delegate(LanguageText t) {
            t.RefreshText();
        });


        // Raised only when something has subscribed.
        if (OnTextRefreshed != null)
            OnTextRefreshed();
    }
}
