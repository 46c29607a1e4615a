/*
 * Runs one tap-to-collect quest. ActivateQuest flips the scene objects, clones each spawn prefab
 * as a tappable and registers itself as the clones' parent, and each tappable reports back through
 * TappedObjective. When the last registered tappable is removed, the quest completes: the toggles
 * are undone, ComplexObject is told, and questComplete is set. EndQuest undoes the scene state
 * without marking the quest complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class PenQuestObject : MonoBehaviour {

    //Contents for tutorial quests and crafting quests

    public int questID;

    public GameObject[] toggleObjectsOn;

    public GameObject[] toggleObjectsOff;

    public GameObject[] spawnPrefabs;
    /// <summary>
    /// Created fresh by each ActivateQuest call; only clones that have not yet been tapped stay in
    /// it.
    /// </summary>
    List<PenQuestTappable> tappables;

    public GameObject ComplexObject;

    public bool questComplete;

    public void ActivateQuest () {

        questComplete = false;

        foreach (GameObject o in toggleObjectsOn) {
            o.SetActive(true);
        }

        foreach (GameObject o in toggleObjectsOff) {
            o.SetActive(false);
        }

        tappables = new List<PenQuestTappable>();

        foreach (GameObject prefab in spawnPrefabs)
        {
            // The template is hidden before cloning, so the clone starts inactive. Its Awake runs
            // only at SetActive(true) below, after parent and scale are copied, and the template
            // itself stays hidden in the scene.
            prefab.SetActive(false);

            GameObject spawnedObject = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            spawnedObject.transform.parent = prefab.transform.parent;
            spawnedObject.transform.localScale = prefab.transform.localScale;
            spawnedObject.SetActive(true);

            PenQuestTappable tappable = spawnedObject.GetComponent<PenQuestTappable>();
            // Assigned after the clone is activated, so the clone's Awake cannot read questParent.
            tappable.questParent = this;
            tappables.Add(tappable);
        }

        if (ComplexObject != null) {
            ComplexObject.SendMessage("ActivateQuest", this);
        }
    }

    void Update() {
        // Only quest objects whose name contains "Maestro" poll the static flag. The flag is reset
        // after use, so one signal completes the quest once.
        if (name.Contains("Maestro")) {
            if (PenMaestroController.MaestroQuestComplete) {
                CompleteQuest();
                PenMaestroController.MaestroQuestComplete = false;
            }
        }
    }

    public void CompleteQuest () {

        // On the tap path the list is already empty here; the short delay matters when completion
        // comes from elsewhere with clones still alive.
        foreach (PenQuestTappable tappable in tappables)
        {
            Destroy(tappable.gameObject, 0.01f);
        }

        foreach (GameObject o in toggleObjectsOn) {
            o.SetActive(false);
        }
        
        foreach (GameObject o in toggleObjectsOff) {
            o.SetActive(true);
        }

        if (ComplexObject != null) {
            ComplexObject.SendMessage("DeactivateQuest", this);
        }

        questComplete = true;
    }

    public void TappedObjective (PenQuestTappable _tapped) {
        tappables.Remove(_tapped);
        Destroy(_tapped.gameObject);

        // With an empty spawnPrefabs list nothing is spawned to tap, so such a quest completes
        // through a direct CompleteQuest call rather than here.
        if (tappables.Count < 1) {
            CompleteQuest();
        }
    }

    /// <summary>
    /// Same cleanup as CompleteQuest, but ComplexObject gets no message and questComplete keeps its
    /// value.
    /// </summary>
    public void EndQuest () {

        foreach (PenQuestTappable tappable in tappables)
        {
            Destroy(tappable.gameObject, 0.01f);
        }

        foreach (GameObject o in toggleObjectsOn) {
            o.SetActive(false);
        }
        
        foreach (GameObject o in toggleObjectsOff) {
            o.SetActive(true);
        }
    }
}
