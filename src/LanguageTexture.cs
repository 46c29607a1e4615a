/*
 * Swaps a texture for its language-specific version. Enabled instances join a static list that
 * UpdateAllTextures walks. Each instance asks LanguageDictionary for a texture by its current
 * texture's name, trying a UITexture first and then the Renderer's material.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageTexture : MonoBehaviour {

    static List<LanguageTexture> allTextures;

    public static void UpdateAllTextures() {

        if (allTextures == null)
            return;

        foreach (LanguageTexture t in allTextures) {
            if (t != null) {
                t.UpdateTexture();
            }
        }
    }

    void OnEnable() {
        if (allTextures == null) {
            allTextures = new List<LanguageTexture>();
        }
        allTextures.Add(this);
    }

    void Start() {
        // The lookup runs here only once the dictionary is ready; otherwise the texture stays as
        // it is until UpdateAllTextures is called.
        if (LanguageDictionary.isReady) {
            UpdateTexture();
        }
    }

    void OnDisable() {
        allTextures.Remove(this);
    }

    void UpdateTexture() {
        UITexture myTexture = GetComponent<UITexture>();
        if (myTexture != null) {
            myTexture.mainTexture = LanguageDictionary.GetTexture(myTexture.mainTexture.name);
            return;
        }

        Material myMat = GetComponent<Renderer>().material;
        if (myMat != null) {
            myMat.mainTexture = LanguageDictionary.GetTexture(myMat.mainTexture.name);
            return;
        }

    }
}
