/*
 * Plays the cutscene for releasing the selected creature through a chain of fade callbacks.
 * ReleaseAnimal starts a fade, FadeToBlackFinished swaps to the release GUI, and BeginRelease
 * starts the coroutine that sends the creature's main, mate and optional baby models out and shows
 * two messages. FadedToBlackPostRelease then restores the regular GUI and finishes the pen
 * upgrade, and ReleaseFinished disables this object. The static releasingAnimal flag is raised for
 * the duration so other components, such as the VR camera, can suspend themselves.
 */
using UnityEngine;
using System.Collections;

public class PenReleaseAnimation : MonoBehaviour {

    /// <summary>
    /// Static so other components can read it without a reference. It is set in FadeToBlackFinished
    /// and cleared both at the coroutine's end and in FadedToBlackPostRelease.
    /// </summary>
    public static bool releasingAnimal;

    public PenModeController penController;

    public PenReleaseAnimationAnimals[] animalSets;

    public GameObject releaseAnimToggle;
    public GameObject regularGUI;
    public GameObject releaseGUI;
    
    public Transform startPosition_Main;
    public Transform walkToPosition_InsideGate_Main;
    public Transform walkToPosition_OutsideGate_Main;
    
    public Transform startPosition_Mate;
    public Transform startPosition_Baby;
    public Transform walkToPosition_OutsideGate_Mate;

    public float walkTime;
    public float runTime;

    /// <summary>
    /// Stored by ReleaseAnimal and read later by the coroutine to decide whether the baby appears
    /// and follows.
    /// </summary>
    bool babyAdded;

    public void ReleaseAnimal (bool _babyAdded) {

        babyAdded = _babyAdded;

        // Kept off during the first fade and switched back on once that fade calls back.
        releaseAnimToggle.SetActive(false);

        // The object must be active before the chain starts, because Unity cannot start a
        // coroutine on an inactive GameObject.
        gameObject.SetActive(true);
        FadeToBlackPanel.i.FadeToBlack(0f, 1f, 1f, FadeToBlackFinished);
    }
    
    public void FadeToBlackFinished () {

        releasingAnimal = true;

        releaseAnimToggle.SetActive(true);

        regularGUI.SetActive(false);
        releaseGUI.SetActive(true);
        FadeToBlackPanel.i.FadeToBlack(1f, 0f, 1f, BeginRelease);
    }

    public void BeginRelease () {
        StartCoroutine(ReleasingAnimation());
    }
    
    IEnumerator ReleasingAnimation () {

        GameObject mainAnimal = null;
        GameObject mateAnimal = null;
        GameObject babyAnimal = null;

        // The first set whose creatureType equals the selected creature wins; any later set with
        // the same type is ignored.
        foreach (PenReleaseAnimationAnimals animalSet in animalSets) {
            if (animalSet.creatureType == PenModeController.selectedCreature) {
                mainAnimal = animalSet.animal_Main;
                mateAnimal = animalSet.animal_Mate;
                babyAnimal = animalSet.animal_Baby;
                break;
            }
        }

        // Any iTween left on a model from a previous run is removed so it cannot fight the new
        // MoveTo calls.
        if (mainAnimal.GetComponent<iTween>() != null) {
            Destroy(mainAnimal.GetComponent<iTween>());
        }
        if (mateAnimal.GetComponent<iTween>() != null) {
            Destroy(mateAnimal.GetComponent<iTween>());
        }
        if (babyAnimal.GetComponent<iTween>() != null) {
            Destroy(babyAnimal.GetComponent<iTween>());
        }

        mainAnimal.SetActive(true);
        mateAnimal.SetActive(true);
        // The baby stays inactive when none was bought, though it is still positioned and given
        // its idle clip below.
        babyAnimal.SetActive(babyAdded);

        mainAnimal.transform.position = startPosition_Main.position;
        mateAnimal.transform.position = startPosition_Mate.position;
        babyAnimal.transform.position = startPosition_Baby.position;

        mainAnimal.GetComponent<Animation>().Play("Idle");
        mateAnimal.GetComponent<Animation>().Play("Idle");
        babyAnimal.GetComponent<Animation>().Play("Idle");

        // Only the main animal switches to its move clip now; the mate and baby keep idling until
        // their turn.
        mainAnimal.GetComponent<Animation>().Play("Move_01");

        iTween.MoveTo(mainAnimal, iTween.Hash("position", walkToPosition_InsideGate_Main.position, "time", walkTime, "easetype", iTween.EaseType.linear));
        // The model is turned to face its destination once at the start, and the linear tween
        // keeps that heading.
        mainAnimal.transform.LookAt(walkToPosition_InsideGate_Main.position, Vector3.up);

        //Animal walks past the rock
        yield return new WaitForSeconds(walkTime);

        mainAnimal.GetComponent<Animation>().Play("Idle");

        yield return new WaitForSeconds(0.25f);

        //Rock disappears and animal runs
        GetComponent<AudioSource>().Play();

        mainAnimal.GetComponent<Animation>().Play("Move_01");

        iTween.MoveTo(mainAnimal, iTween.Hash("position", walkToPosition_OutsideGate_Main.position, "time", runTime, "easetype", iTween.EaseType.linear));
        mainAnimal.transform.LookAt(walkToPosition_OutsideGate_Main.position, Vector3.up);

        //Mate follows after
        yield return new WaitForSeconds(0.25f);

        // With walkTime 2, the main animal starts running at 2.25 s, the mate at 2.5 s and the
        // baby, if any, at 2.75 s; each takes runTime to arrive.
        mateAnimal.GetComponent<Animation>().Play("Move_01");

        // The mate and baby tween to the mate's outside point, facing it.
        iTween.MoveTo(mateAnimal, iTween.Hash("position", walkToPosition_OutsideGate_Mate.position, "time", runTime, "easetype", iTween.EaseType.linear));
        mateAnimal.transform.LookAt(walkToPosition_OutsideGate_Mate.position, Vector3.up);

        if (babyAdded) {

            yield return new WaitForSeconds(0.25f);

            babyAnimal.GetComponent<Animation>().Play("Move_01");

            iTween.MoveTo(babyAnimal, iTween.Hash("position", walkToPosition_OutsideGate_Mate.position, "time", runTime, "easetype", iTween.EaseType.linear));
            babyAnimal.transform.LookAt(walkToPosition_OutsideGate_Mate.position, Vector3.up);
        }

        yield return new WaitForSeconds(0.5f);
        //Display info
        yield return new WaitForSeconds(FadeToBlackPanel.i.DisplayText(PenAnimalStats.GetTranslatedAnimalName(PenModeController.selectedCreature) + " " + LanguageDictionary.GetText("ReleaseSuccess"), 1.5f));
        yield return new WaitForSeconds(0.25f);

        //Get Specific Language Prefixes for All Animals
        yield return new WaitForSeconds(0.25f);

        // The defaults come from the dictionary. Only German replaces them per creature, with
        // Octopus and Turtle getting a different pair from the other four; any creature not listed
        // keeps the dictionary text.
        string prefix = LanguageDictionary.GetText("GotANew");
        string creature = PenAnimalStats.GetTranslatedAnimalName(PenModeController.selectedCreature);
        string suffix = LanguageDictionary.GetText("ToCareFor");
        switch (LanguageDictionary.currentLanguage)
        {

            case "German":

                // Matches on the enum member's name, so renaming a member makes its case stop
                // matching.
                switch (PenModeController.selectedCreature.ToString())
                {

                    case "Clownfish":

                        prefix = "Zeit für einen neuen";
                        suffix = "um den du dich kümmern kannst!";
                        break;

                    case "Dolphin":

                        prefix = "Zeit für einen neuen";
                        suffix = "um den du dich kümmern kannst!";
                        break;

                    case "Orca":

                        prefix = "Zeit für einen neuen";
                        suffix = "um den du dich kümmern kannst!";
                        break;

                    case "Shark":

                        prefix = "Zeit für einen neuen";
                        suffix = "um den du dich kümmern kannst!";
                        break;

                    case "Octopus":

                        prefix = "Zeit für eine neue";
                        suffix = "um die du dich kümmern kannst!";
                        break;


                    case "Turtle":

                        prefix = "Zeit für eine neue";
                        suffix = "um die du dich kümmern kannst!";
                        break;
                }
                break;
        }

        yield return new WaitForSeconds(FadeToBlackPanel.i.DisplayText(prefix + " " + creature + " " + suffix, 2.5f));
        yield return new WaitForSeconds(0.25f);

        // FadedToBlackPostRelease runs from the fade callback, while the coroutine hides the
        // models after its own one-second wait.
        FadeToBlackPanel.i.FadeToBlack(0f, 1f, 1f, FadedToBlackPostRelease);

        yield return new WaitForSeconds(1f);

        mainAnimal.SetActive(false);
        mateAnimal.SetActive(false);
        babyAnimal.SetActive(false);

        // Also cleared in FadedToBlackPostRelease, so the flag ends at whichever of the two runs
        // first.
        releasingAnimal = false;

    }
    
    public void FadedToBlackPostRelease () {

        releasingAnimal = false;

        releaseAnimToggle.SetActive(false);

        regularGUI.SetActive(true);
        releaseGUI.SetActive(false);

        // Only in AR mode are the scene and GUI set back to follow the pen controller's tracking
        // state.
        if (PenModeController.interactionType == PenModeController.InteractionType.AR) {
            penController.ToggleSceneAndGUI(penController.isTracking);
        }

        // Finishes the pen upgrade that led to this release before the final fade. ReleaseFinished
        // then disables this object, closing the cycle that ReleaseAnimal opened.
        penController.selectedUpgradeParent.PenUpgradeFinished();
        FadeToBlackPanel.i.FadeToBlack(1f, 0f, 1f, ReleaseFinished);
    }

    public void ReleaseFinished () {
        gameObject.SetActive(false);
    }

}

/// <summary>
/// Inspector-editable entry that maps one creature type to the main, mate and baby models used by
/// the cutscene.
/// </summary>
[System.Serializable]
public class PenReleaseAnimationAnimals {
    public string name;
    public PenModeController.SelectedPenCreature creatureType;
    public GameObject animal_Main;
    public GameObject animal_Mate;
    public GameObject animal_Baby;
}
