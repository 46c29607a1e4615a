/*
 * Draws hunger, cleanliness and happiness as stacked segments sized from their sliders, and blocks
 * or pulses the release button.
 */
using UnityEngine;

public class PenStatsBarAll : MonoBehaviour
{

    public UISlider hungerBar;
    public UISlider cleanlinessBar;
    public UISlider happinessBar;

    public UISprite hungerSegment;
    public UISprite cleanlinessSegment;
    public UISprite happinessSegment;

    public GameObject fundReleaseBlocker;
    public GameObject fundReleaseButton;

    public float maxHeight = 50f;

    void Update()
    {

        if (PenController.activePen == null) {
            return;
        }

        // Each height is the slider value scaled to maxHeight; with the default 50, a value of 0.4
        // becomes 20.
        hungerSegment.height = Mathf.RoundToInt(Mathf.Lerp(0, maxHeight, hungerBar.value));
        cleanlinessSegment.height = Mathf.RoundToInt(Mathf.Lerp(0, maxHeight, cleanlinessBar.value));
        happinessSegment.height = Mathf.RoundToInt(Mathf.Lerp(0, maxHeight, happinessBar.value));

        // Happiness sits at the base, cleanliness above it and hunger on top; happiness 20 and
        // cleanliness 30 put cleanliness at 20 and hunger at 50.
        hungerSegment.transform.localPosition = Vector3.up * (cleanlinessSegment.height + happinessSegment.height);
        cleanlinessSegment.transform.localPosition = Vector3.up * (happinessSegment.height);

        fundReleaseBlocker.SetActive(happinessBar.value < .99f || !PenAnimalStats.MateAdded(PenController.activePen.myAnimal.creatureType));

        // When unblocked, the button's scale swings between 0.95 and 1.05, once each way every two
        // seconds.
        fundReleaseButton.transform.localScale = Vector3.one * (1f + (fundReleaseBlocker.activeSelf ? 0 : Mathf.Lerp(-0.05f, 0.05f, Mathf.PingPong(Time.time, 1f))));

    }
}
