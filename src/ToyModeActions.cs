/*
 * Drives one toy creature as a small state machine built on a NavMeshAgent and a legacy Animation
 * component. The public commands (WalkToPoint, Roar, Attack, StopWalking) set the state and start
 * the matching clip or sound. Update then advances the state each frame: joystick input overrides
 * it, and the toy returns to Idle once a walk arrives or a one-shot clip stops playing. OnEnable
 * must run before any command, because it caches the agent, the Spinner child and the Animation on
 * that child's first child.
 */
using UnityEngine;

public class ToyModeActions : MonoBehaviour
{
    public enum ToyState
    {
        Idle,
        Walking,
        Roaring,
        Attacking,
        JoystickWalking
    };

    public ToyState currentState = ToyState.Idle;

    public float moveSpeed = 1f;
    public float turnSpeed = 4f;

    public AudioClip roarSound;
    public AudioClip attackSound;

    public string idleAnimation;
    public string walkAnimation;
    public string attackAnimation;
    public string roarAnimation;

    Animation animationObject;
    GameObject spinnerObject;
    UnityEngine.AI.NavMeshAgent myAgent;

    public ToyModeController toyController;

    void OnEnable()
    {
        if(myAgent == null)
        {
            myAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        }
        // Warp places the agent at the parent's position each time the toy is enabled, so it
        // starts from its anchor rather than from where it was left.
        myAgent.Warp(transform.parent.position);

        transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        // Needs a direct child named Spinner whose first child carries the Animation; if either is
        // absent, these lookups throw.
        spinnerObject = transform.Find("Spinner").gameObject;
        animationObject = spinnerObject.transform.GetChild(0).GetComponent<Animation>();
        spinnerObject.transform.localRotation = Quaternion.identity;
    }

    public void StopWalking(ToyState _newState = ToyState.Idle)
    {
        currentState = _newState;
        myAgent.Stop();
    }

    public void WalkToPoint(Vector3 _point)
    {
        currentState = ToyState.Walking;

        // Turns to face the target at once; the agent then follows the path.
        transform.LookAt(_point, Vector3.up);
        myAgent.SetDestination(_point);
        myAgent.isStopped = false;
        animationObject.CrossFade(walkAnimation);
    }

    public void Roar()
    {
        currentState = ToyState.Roaring;
        myAgent.Stop();
        animationObject.CrossFade(roarAnimation);
        // The Spinner's own Animation plays alongside the creature's roar clip.
        spinnerObject.GetComponent<Animation>().Play();
        NGUITools.PlaySound(roarSound, 1);
    }
    public void Attack()
    {
        currentState = ToyState.Attacking;
        myAgent.Stop();
        animationObject.CrossFade(attackAnimation);
        NGUITools.PlaySound(attackSound, 0.6f);
    }

    void Update()
    {
        // Joystick behavior
        if (Joystick.inUse)
        {

            // Camera forward flattened onto the ground plane, so pushing the stick up moves the
            // toy away from the viewer however the camera is tilted.
            Vector3 v3FwdOnPlanet = Camera.main.transform.TransformDirection(new Vector3(0, 0.00f, 1));
            v3FwdOnPlanet.y = 0;
            v3FwdOnPlanet = v3FwdOnPlanet.normalized;

            // Mapping (x,0,z) to (z,0,-x) turns the vector 90 degrees clockwise seen from above,
            // giving camera right; for example, forward (0,0,1) gives right (1,0,0).
            Vector3 v3RightOnPlanet = new Vector3(v3FwdOnPlanet.z, 0, -v3FwdOnPlanet.x);
            var moveDirection = Joystick.dPadDirection.x * v3RightOnPlanet + Joystick.dPadDirection.y * v3FwdOnPlanet;

            // turnSpeed is the maximum radians per second.
            transform.rotation = Quaternion.LookRotation(
                Vector3.RotateTowards(transform.forward, moveDirection, turnSpeed * Time.deltaTime, turnSpeed)
            );

            // Stopping the agent's path every frame leaves Move as the only source of motion while
            // the stick is held.
            myAgent.Stop();
            myAgent.Move(moveDirection * moveSpeed * Time.deltaTime);
            currentState = ToyState.JoystickWalking;

        }
        else if (currentState == ToyState.JoystickWalking)
        {
            // Releasing the stick drops back to Idle, so the idle clip below starts in the same
            // frame.
            currentState = ToyState.Idle;
        }

        if (currentState == ToyState.JoystickWalking)
        {
            if (!animationObject.IsPlaying(walkAnimation))
            {
                animationObject.CrossFade(walkAnimation);
            }
        }
        else if (currentState == ToyState.Walking)
        {
            // A walk ends once the toy is within 0.25 units of the agent's destination.
            if (Vector3.Distance(transform.position, myAgent.destination) < 0.25f)
            {
                currentState = ToyState.Idle;
            }
        }
        else if (currentState == ToyState.Roaring)
        {
            // Roar and attack end as soon as their clip is no longer playing.
            if (!animationObject.IsPlaying(roarAnimation))
            {
                currentState = ToyState.Idle;
            }
        }
        else if (currentState == ToyState.Attacking)
        {
            if (!animationObject.IsPlaying(attackAnimation))
            {
                currentState = ToyState.Idle;
            }
        }

        if (currentState == ToyState.Idle)
        {
            // The idle clip is restarted whenever it is not playing, so it keeps looping even if
            // the clip itself does not.
            if (!animationObject.IsPlaying(idleAnimation))
            {
                animationObject.CrossFade(idleAnimation);
            }
        }

    }
}
