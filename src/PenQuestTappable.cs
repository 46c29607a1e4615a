/*
 * A tap target spawned by a quest. Each tap counts timesToTap down and replays feedback until the
 * last tap, which spawns a particle, plays a sound and reports to questParent; questParent then
 * destroys this object.
 */
using UnityEngine;

public class PenQuestTappable : MonoBehaviour
{
    public GameObject tappedParticle;
    public bool spawnParticleAtTapPosition;
    public AudioClip tappedSound;
    public AudioClip multiTapSound;
    public int timesToTap = 1;


    [HideInInspector]
    public PenQuestObject questParent;

    public bool followAnimal;
    Transform targetAnimal;

    void Awake () {
        if (followAnimal) {
            // Cached once, so an active pen with an animal must exist when the clone is activated.
            targetAnimal = PenController.activePen.myAnimal.transform;
        }
    }

    void Update () {
        if (followAnimal) {
            transform.position = targetAnimal.position;
        }
    }

    public void TapQuestObject (Vector3 _tapPos) {

        // With timesToTap 3, taps one and two only replay the sound and animation, and the third
        // finishes.
        timesToTap--;

        if (timesToTap > 0) {

            NGUITools.PlaySound(multiTapSound, 0.6f);

            if (GetComponent<Animation>() != null) {
                GetComponent<Animation>().Stop();
                GetComponent<Animation>().Play();
            }

            return;
        }

        Destroy(Instantiate(tappedParticle, spawnParticleAtTapPosition ? _tapPos : transform.position, Quaternion.identity), 5f);
        if (tappedSound != null) {
            NGUITools.PlaySound(tappedSound, 0.6f);
        }

        questParent.TappedObjective(this);
    }
}
