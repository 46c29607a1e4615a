/*
 * Controls one pen creature through a state enum covering NavMesh walking, joystick steering,
 * eating, bathing, sleeping and attacking. LateUpdate picks animations, scale and particles from
 * the current state every frame. Mates and babies run their own wander or follow coroutines and
 * ignore the joystick. The main animal is placed at its pen's sleeping spot by SetPen and then
 * walks to the wake position. Feeding and bathing update stored stats and tween GUI bars, and
 * SetState reports each actual change to the quest controller.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class PenAnimal : MonoBehaviour {

	public bool isMate = false, isBaby = false;
	public Transform babyFollowPosition;
	public GameObject mateCam;
	public int foodGroup;
	public AnimalState currentState;
	public PenModeController.SelectedPenCreature creatureType;
	public PenModeController penController;

	Animation animalAnim;
	public string walkAnim, attackAnim;
	public string[] idleAnims;
	public AudioClip attackSound, eatSound;
	public float moveSpeed = 1.0f, turnSpeed = 4.0f, shrinkSpeed = 1.0f;
	public GameObject sleepingParticles;

	/// <summary>
	/// Seconds until a new idle clip is picked; it starts at 3 and is reset to a random 1–4 seconds
	/// after each pick.
	/// </summary>
	float idleChanger = 3.0f;

	NavMeshAgent myAgent;

	PenController myPen;

	bool sleeping = false;

	/// <summary>
	/// Static, so it is shared by every PenAnimal; it is true from the start of a feed until half a
	/// second after the stats are updated.
	/// </summary>
	public static bool penAnimalEating = false;
	Coroutine eatRoutine;

	public enum AnimalState
	{
		Idle,
		Walking,
		Eating,
		Bathing,
		Sleeping,
		Attack,
		JoystickWalking
	}

	void Awake()
	{
		this.animalAnim = this.GetComponentInChildren<Animation>();

		myAgent = this.GetComponent<NavMeshAgent> ();

		sleepingParticles.GetComponent<ParticleSystem> ().enableEmission = false;
	}

	void OnEnable()
	{
		if (isMate) 
		{
			mateCam.SetActive (false);

			StartCoroutine (AnimalAI());
		}

		if (isBaby)
		{
			StartCoroutine (BabyAI());
		}

		// myPen is set only by SetPen, so the first enable never starts a wake-up. A sleeping main
		// animal that is re-enabled walks to the wake position again.
		if (myPen != null) 
		{
			if (sleeping && !isMate && !isBaby)
			{
				StartCoroutine (WakeUp ());
			}
		}
	}

	public void ToggleMateVision(bool _on)
	{
		mateCam.SetActive (_on);
	}

	public void SetPen(PenController _pen)
	{
		myPen = _pen;

		// Disabling and re-enabling the object stops its running coroutines and runs OnEnable
		// again, which restarts the mate or baby AI at the new position.
		this.gameObject.SetActive (false);
		this.transform.position = _pen.sleepingPosition.position;
		this.gameObject.SetActive (true);

		if (!isMate && !isBaby) {
			sleeping = true;
			StartCoroutine (WakeUp ());
		}
	}

	IEnumerator AnimalAI()
	{
		yield return new WaitForSeconds(1);

		float newActionTime = 0;

		while (true) 
		{
			newActionTime -= Time.deltaTime;

			if (newActionTime < 0)
			{
				// The integer Range excludes its maximum, giving 0–3: one pick in four does
				// nothing, and the rest walk to a random point of interest. The next pick comes
				// 5–10 seconds later.
				int newRandomAction = Random.Range(0,4);

				if (newRandomAction == 0)
				{
				} else {
					this.WalkToPosition(
						myPen.walkPOIs[Random.Range(0, myPen.walkPOIs.Count)].position
						);
				}

				newActionTime = Random.Range(5.0f, 10.0f);
			}

			yield return null;
		}
	}

	IEnumerator BabyAI()
	{
		yield return new WaitForSeconds(1);

		float newActionTime = 0;
		
		while (true) 
		{
			newActionTime -= Time.deltaTime;
			
			if (newActionTime < 0)
			{
				// The baby re-checks every 0.25–1 s and walks only when it is more than 0.5 units
				// from its follow point.
				if (Vector3.Distance(this.transform.position, babyFollowPosition.position) > 0.5f)
				{
					this.WalkToPosition(babyFollowPosition.position);
				}

				newActionTime = Random.Range(0.25f, 1.0f);
			}
			
			yield return null;
		}
	}

	public void WarpToPosition(Vector3 _pos, bool setIdle = false)
	{
		myAgent.enabled = false;

		this.transform.position = _pos;

		myAgent.enabled = true;

		if (setIdle)
		{
			this.SetState(AnimalState.Idle);
		}
	}

	public void WalkToPosition(Vector3 _pos)
	{
		// Bathing blocks outside walk requests only; the sleep routines call WalkTo directly and
		// bypass this check.
		if (currentState == AnimalState.Bathing) { return; }

		WalkTo (_pos);
	}

	void WalkTo(Vector3 _pos)
	{
		this.SetState (AnimalState.Walking);
		myAgent.destination = _pos;
		myAgent.isStopped = false;
	}

	void OnTriggerEnter(Collider _col)
	{
		if (_col.name == "SleepingCollider")
		{
			this.GoToSleep();
		}
	}

	public void Attack()
	{
		if (currentState == AnimalState.Bathing) { return; }

		if (PenReleaseAnimation.releasingAnimal) { return; }

		if (isMate == false && isBaby == false) {

			penController.medalController.ProgressAchievement(PenMedals.MedalList.StuntDouble, 0);
		}

		this.PlayAnimAndSound (attackAnim, attackSound, AnimalState.Attack);
	}

	public void SetIdle()
	{
		SetState(AnimalState.Idle);
	}

	public void GoToSleep()
	{
		// Both checks are needed because sleeping stays true through the walk to bed and the
		// wake-up walk, which stops a second HeadToBed from starting.
		if (currentState == AnimalState.Sleeping || sleeping) { return; }

		StartCoroutine (HeadToBed ());
	}

	IEnumerator HeadToBed()
	{
		sleeping = true;
		
		this.WalkTo (myPen.sleepingPosition.position);
		
		yield return new WaitForSeconds (2);

		penController.medalController.ProgressAchievement (PenMedals.MedalList.SweetDreams, 0);
		
		// Sleeping begins after 2 seconds even if the agent is still walking, so LateUpdate starts
		// shrinking the animal on its way to bed.
		this.SetState (AnimalState.Sleeping);
		
		while (Vector3.Distance (myAgent.destination, this.transform.position) > 0.5f)
		{
			yield return null;
		}
		
		// The Attack check lets Attack() wake the animal, because Attack does not look at the
		// sleeping flag.
		while (Joystick.inUse == false && currentState != AnimalState.Attack)
		{
			yield return null;
		}
		
		this.SetState (AnimalState.Idle);

		yield return new WaitForSeconds (1);

		yield return StartCoroutine (WakeUp ());
	}

	IEnumerator WakeUp()
	{
		this.WalkTo (myPen.wakePos.position);
		
		yield return new WaitForSeconds (2);

		sleeping = false;
	}

	public void PurifyWater(int _soapGrade)
	{
		float currentCleanliness = PenAnimalStats.GetCleanlinessValue (creatureType);

		// Grade 0 adds 0.1, grade 1 adds 0.3, and any other grade sets full cleanliness. The
		// result is clamped, so 0.85 plus 0.3 becomes 1.
		if (_soapGrade == 0)
		{
			currentCleanliness += 0.1f;
		} else if (_soapGrade == 1)
		{
			currentCleanliness += 0.3f;
		} else {
			currentCleanliness = 1;
		}

		currentCleanliness = Mathf.Clamp01(currentCleanliness);

		PenModeGUI.i.TweenStatsBar (PenModeGUI.i.stats_Clean, currentCleanliness, 1.0f);

		PenAnimalStats.SetNewCleanlinessLevel (creatureType, currentCleanliness);

		// Happiness is read after cleanliness is saved, so the bar reflects the new level.
		PenModeGUI.i.TweenStatsBar (PenModeGUI.i.stats_Happy, PenAnimalStats.GetHappinessValue(creatureType), 1.0f);

		// The next LateUpdate returns Bathing to Idle, so the state mainly notifies the quest
		// controller and blocks walk requests until then.
		this.SetState (AnimalState.Bathing);
	}

	public void FeedAnimal(int _foodGrade)
	{
		eatRoutine = StartCoroutine (FeedAnimalRoutine (_foodGrade));
	}

	IEnumerator FeedAnimalRoutine(int _foodGrade)
	{
		penAnimalEating = true;

		this.SetState (AnimalState.Eating);

		this.GetComponent<AudioSource> ().Stop ();
		this.GetComponent<AudioSource> ().clip = eatSound;
		this.GetComponent<AudioSource> ().Play ();

		float tempHungerValue = PenAnimalStats.GetHungerValue (creatureType);

		// The medal check uses hunger from before this feed: a nearly empty stomach (0.05 or less)
		// fed top-grade food.
		if (tempHungerValue <= 0.05f && _foodGrade == 2)
		{
			penController.medalController.ProgressAchievement (PenMedals.MedalList.AFullPlate, 0);
		}

		if (_foodGrade == 0)
		{
			tempHungerValue += 0.1f;
		} else if (_foodGrade == 1) {
			tempHungerValue += 0.3f;
		} else {
			tempHungerValue = 1;
		}

		tempHungerValue = Mathf.Clamp01(tempHungerValue);

		PenModeGUI.i.TweenStatsBar (PenModeGUI.i.stats_Hunger, tempHungerValue, 1.0f);

		PenAnimalStats.SetNewHungerLevel (creatureType, tempHungerValue);

		PenModeGUI.i.TweenStatsBar (PenModeGUI.i.stats_Happy, PenAnimalStats.GetHappinessValue(creatureType), 1.0f);

		yield return new WaitForSeconds (0.5f);

		this.SetIdle ();

		penAnimalEating = false;
	}

	void SetState(AnimalState _newState)
	{
		// Repeated states are not reported. The joystick release in LateUpdate sets Idle directly,
		// so the quest controller is not told of that change.
		if (currentState == _newState) { return; }

		currentState = _newState;

		penController.questcontroller.EnterState (_newState);
	}

	bool playingIdle
	{
		get
		{
			foreach (string anim in idleAnims)
			{
				if (this.animalAnim.IsPlaying (anim))
				{
					return true;
				}
			}

			return false;
		}
	}

	void LateUpdate()
	{
		if (currentState != AnimalState.Sleeping) {
			// Outside sleep, a shrunken animal grows back to scale 1 at shrinkSpeed per second;
			// scale is treated as uniform and read from x.
			if (this.transform.localScale.x < 1) {

				this.transform.localScale = Vector3.one * Mathf.MoveTowards (this.transform.localScale.x, 1, Time.deltaTime * this.shrinkSpeed);
			}
		}
		#region Joystick Movement
		if (isMate == false && isBaby == false)
		{
			if (Joystick.inUse)
			{
				if (currentState == AnimalState.Eating
				    || currentState == AnimalState.Bathing
				    || sleeping)
				{
					//Don't let them try and walk while doing those other things.
				} else {

					Camera myCam = Camera.main;

					if (PenModeController.interactionType == PenModeController.InteractionType.VR)
					{
						myCam = penController.vrController.VRCamera;
					}

					//Create direction references taking into account the camera's direction
					Vector3 joystickForward = myCam.transform.TransformDirection (Vector3.forward); 
					joystickForward.y = 0;
					joystickForward = joystickForward.normalized;
					// Right is forward rotated 90 degrees about the y axis: forward (0,0,1) gives
					// right (1,0,0).
					Vector3 joystickRight = new Vector3 (joystickForward.z, 0, -joystickForward.x);
					
					//Combine right and forward directions with the dPad input, based on camera angle
					Vector3 joystickDirection = Joystick.dPadDirection.x * joystickRight + Joystick.dPadDirection.y * joystickForward;

					// Each frame the facing turns by at most turnSpeed × deltaTime radians toward
					// the stick direction.
					this.transform.rotation = Quaternion.LookRotation (Vector3.RotateTowards(this.transform.forward, joystickDirection, turnSpeed * Time.deltaTime, turnSpeed));

					// With movement restricted, the animal still turns and enters JoystickWalking
					// but does not move.
					if (!PenQuestController.restrictMovement)
					{
						// Stopping the agent halts any path it is following, so only the manual
						// Move offset moves the animal.
						myAgent.isStopped = true;

						myAgent.Move(joystickDirection * moveSpeed * Time.deltaTime);
					}

					this.SetState(AnimalState.JoystickWalking);
				}
			} else {

				if (currentState == AnimalState.JoystickWalking && sleeping == false)
				{
					currentState = AnimalState.Idle;
				}
			}
		}
		#endregion
		
		#region Handle Animations
		if (currentState == AnimalState.JoystickWalking) {
			
			if (!animalAnim.IsPlaying (walkAnim)) {
				
				animalAnim.CrossFade (walkAnim);
			}
			
		} else if (currentState == AnimalState.Idle) {
			
			this.idleChanger -= Time.deltaTime;
			
			// A new idle clip is picked when none is playing or the timer runs out; the same clip
			// can be picked again.
			if (!this.playingIdle || this.idleChanger < 0) {
				
				this.animalAnim.CrossFade (this.idleAnims [Random.Range (0, this.idleAnims.Length)]);

				this.idleChanger = Random.Range (1.0f, 4.0f);
			}
			
		} else if (currentState == AnimalState.Attack) {
			
			if (!this.animalAnim.IsPlaying (this.attackAnim)) {
				
				this.SetIdle ();
			}
			
		} else if (currentState == AnimalState.Sleeping) {

			if (this.transform.localScale.x > 0.01f) {
				
				// While sleeping, the animal shrinks toward 0.001 until its scale falls to 0.01 or
				// below.
				this.transform.localScale = Vector3.one * Mathf.MoveTowards (this.transform.localScale.x, 0.001f, Time.deltaTime * this.shrinkSpeed);
			}
			
			if (!this.animalAnim.IsPlaying (this.idleAnims [0])) {
				
				this.animalAnim.CrossFade (this.idleAnims [0]);
			}
			
		} else if (currentState == AnimalState.Walking) {
			
			if (!this.animalAnim.IsPlaying (this.walkAnim)) {
				
				this.animalAnim.CrossFade (this.walkAnim);
			}
			
			// Arrival needs the path to be finished or invalid and the animal to be within 0.5
			// units of the destination. An invalid path to a far destination leaves the animal in
			// Walking.
			if (myAgent.remainingDistance < 0.5f || myAgent.pathStatus == NavMeshPathStatus.PathInvalid) {
				
				if (Vector3.Distance (myAgent.destination, this.transform.position) < 0.5f) {

					this.SetIdle ();
				}
			}
			
		} else if (currentState == AnimalState.Bathing) {

			this.SetIdle ();
		}
		#endregion

		sleepingParticles.SetActive (currentState == AnimalState.Sleeping);
	}

	void PlayAnimAndSound(string _animName, AudioClip _audio, AnimalState _state)
	{
		this.GetComponent<AudioSource> ().Stop ();
		this.GetComponent<AudioSource> ().clip = _audio;
		this.GetComponent<AudioSource> ().Play ();

		this.animalAnim.Play (_animName);

		this.SetState (_state);
	}
}
