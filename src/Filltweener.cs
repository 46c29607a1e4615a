/*
 * Sweeps the attached sprite's fill from empty to full and back every two seconds.
 */
using UnityEngine;

public class Filltweener : MonoBehaviour {
    UISprite mySprite;

    void Awake() {
        mySprite = GetComponent<UISprite>();
    }

    void Update() {
        mySprite.fillAmount = Mathf.PingPong(Time.time, 1);
    }
}
