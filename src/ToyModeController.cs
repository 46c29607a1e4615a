/*
 * Links detected trackers to the toy creatures and to the toy mode UI. Trackers reported through
 * FoundTracker and LostTracker are kept in arrival order without duplicates. The first tracker
 * chooses which toy is shown, by matching its modelPrefab against each toy's name, and Update
 * keeps the toy parent at that tracker's position. The on/off toggles, the tracking cover and the
 * roar and attack buttons all act through toysActive and UpdateToys, which shows or hides the toys
 * together with their buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ToyModeController : MonoBehaviour
{
    /// <summary>
    /// Set to the most recent instance whose Awake ran.
    /// </summary>
    public static ToyModeController instance;
    public MainController mainController;
    public static bool toyModeActive = false;

    public GameObject toyModeToggleParent;
    public GameObject roarAttackButtons;
    public UIToggle toyModeOn;
    public UIToggle toyModeOff;

    public GameObject toyParent;
    public ToyModeActions[] toys;
    public ToyModeActions activeToy;
    public DataNode currentData;

    public bool toysActive;

    public Camera uiCam;

    List<DataNode> knownTrackers = new List<DataNode>();

    void Awake()
    {
        instance = this;
        // Starts with every toy hidden and the mode toggles set to off.
        foreach (ToyModeActions tma in toys)
            tma.gameObject.SetActive(false);
        roarAttackButtons.SetActive(false);
        toyParent.SetActive(false);
        toyModeOn.value = false;
        toyModeOff.value = true;
    }

    void Update()
    {
        if (toysActive && knownTrackers.Count > 0)
        {
            // Only the first known tracker anchors the toys; later trackers wait in the list until
            // the earlier ones are lost.
            toyParent.transform.position = knownTrackers[0].transform.position;
        }
    }

    public void FoundTracker(DataNode _tracker)
    {
        if (!knownTrackers.Contains(_tracker))
            knownTrackers.Add(_tracker);

        UpdateToys();
    }

    public void LostTracker(DataNode _tracker)
    {
        if (knownTrackers.Contains(_tracker))
            knownTrackers.Remove(_tracker);

        UpdateToys();
    }

    private void UpdateToys()
    {
        roarAttackButtons.SetActive(toysActive);
        toyParent.SetActive(toysActive);

        if (toysActive && knownTrackers.Count > 0)
        {
            currentData = knownTrackers[0];
            foreach (ToyModeActions tma in toys)
            {
                // The match ignores case, so a modelPrefab of "Rex" selects a toy object named
                // "rex". Every toy that does not match is hidden; if several match, all of them
                // stay active and the last one becomes activeToy.
                if (currentData.modelPrefab.ToLower() == tma.name.ToLower())
                {
                    activeToy = tma;
                    tma.gameObject.SetActive(true);
                }
                else
                {
                    tma.gameObject.SetActive(false);
                }
            }
                
        }
        else
        {
            // This branch also runs when toy mode is on but no tracker is known, so no toy shows
            // without a tracker.
            foreach (ToyModeActions tma in toys)
                tma.gameObject.SetActive(false);
        }
    }

    public void StopTracking()
    {
        toysActive = false;
        toyModeOn.value = false;
        toyModeOff.value = true;
        DataNode.ToggleToyMode(false);
    }

    public void RoarButton()
    {
        if (activeToy != null)
        {
            activeToy.Roar();
        }
    }

    public void AttackButton()
    {
        if (activeToy != null)
        {
            activeToy.Attack();
        }
    }

    public void TrackingCover(bool _trackingCover)
    {
        // While the cover is up, the toggle is hidden and toy mode is forced off. UpdateToys then
        // sets toyParent again from toysActive.
        toyModeToggleParent.SetActive(!_trackingCover);
        toyParent.SetActive(!_trackingCover);

        if (_trackingCover)
        {
            StopTracking();
        }

        UpdateToys();
    }

    public void ToggleToyMode()
    {
        // UIButton.current identifies which toggle raised the click, and its value is mirrored
        // onto the other toggle so the pair always stays opposite.
        if (UIButton.current.gameObject == toyModeOn.gameObject)
        {
            toysActive = toyModeOn.value;
            toyModeOff.value = !toysActive;
        }
        else if (UIButton.current.gameObject == toyModeOff.gameObject)
        {
            toysActive = !toyModeOff.value;
            toyModeOn.value = toysActive;
        }

        UpdateToys();


        // DataNode is given the new state only after the toys have been updated.
        DataNode.ToggleToyMode(toysActive);
    }


    private bool CheckUI()
    {
        Ray inputRay = uiCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(inputRay, out hit))
        {
            return hit.collider.gameObject.layer == LayerMask.NameToLayer("UI");
        }

        return false;
    }
}
