/*
 * Drives the player creature: Move and the other public calls set a movement vector and a state.
 * Update turns the body, eases the model's height and feeds the animator, and FixedUpdate pushes
 * the Rigidbody according to that state. A single state field, guarded by SetState, decides what
 * may happen next: jumping, attacking and dead states resist change unless a caller forces it, and
 * once dead, SetState refuses every change. Collisions and triggers flip flags for water, caves,
 * roofs, food and the queen's feeding area, which then steer sounds, UI buttons and food handling.
 * AudioSources are added at runtime and kept in step with the sound manager's volume event, and
 * fights, power-ups and helper calls find enemies through overlap spheres on the enemy layer.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class KTPlayer : MonoBehaviour
{
	/// <summary>
	/// Bounds used by CheckLimits to clamp world x and z; each axis is clamped on its own.
	/// </summary>
	public float xUpLimit;
	public float xDownLimit;
	public float zUpLimit;
	public float zDownLimit;
	/// <summary>
	/// Radius of the overlap sphere used by CheckForEnemies, ApplyThunderEffect and
	/// CallFamilyMembers; Attack uses attackRadius instead.
	/// </summary>
	public float sphereRadius;
	public float flyingModelYPos;
	public float swimmingYPos;

	/// <summary>
	/// canFly and canChangeModelPosForSwim let Update ease the model toward targetModelYPos,
	/// canSwim changes how Run and Walk treat water, and canHighFly enables StartHighFly and the
	/// in-air lift in DoPhysics.
	/// </summary>
	public bool canFly;
	public bool canChangeModelPosForSwim;
	public bool canSwim;
	public bool canHighFly;

	public GameObject model;

	public LayerMask terrainLayer;
	public LayerMask enemyLayer;
	
	public AudioClip[] startingClip;
	public AudioClip[] attackingClip;
	public AudioClip[] randomSoundClip;
	public AudioClip runningClip;
	public AudioClip deathClip;
	public AudioClip flyingClip;
	public AudioClip swimmingClip;
	public AudioClip eatingClip;
	public AudioClip foodPickUpClip;
	public AudioClip foodDropClip;

	/// <summary>
	/// Helpers commanded by CallFamilyMembers, FollowPlayer and SendBackFamilyMembers;
	/// CallFamilyMembers gives only the first four a set direction.
	/// </summary>
	public Helper[] soliders;
	public Helper queen;

	public Fireball fireballPrefab;

	public Transform throwHandTransform;

	public RagdollSwitcher ragdollSwitcher;

	public Transform homeTransform;
	public Transform faceTransform;

	public Renderer myRenderer;

	public GameObject effectHitTarget;

	public Transform foodPickupLocation;
	public Transform foodDropLocation;

	public float attackRadius = 5.0f;

	private Transform myTransform;
	private Rigidbody myRigidBody;
	
	/// <summary>
	/// Change this through SetState so the jump, attack and dead guards hold; OnCollisionEnter is
	/// the one place that sets it directly after Start, dropping a downward jump to idle.
	/// </summary>
	private Constants.PlayerState state;
	
	/// <summary>
	/// Latest input: x turns the body, y drives forward speed after any double-run doubling in
	/// Move.
	/// </summary>
	private Vector2 movingVec;
	
	/// <summary>
	/// Move ignores all input until CameraRotationComplete sets this.
	/// </summary>
	private bool isCameraRotationComplete;

	private bool isOnWater;
	private bool isInCave;
	private bool isHighFlying;
	private bool isInAir;
	private bool isInvincible;
	private bool isDoubleRun;
	private bool isDrinking;
	private bool isHowling;
	private bool isStoppedByRoof;
	private bool isPickingUpFood;
	private bool isUnderQueenEatingLimit;
	private bool hasOrderedFollowing;

	/// <summary>
	/// Local Y the model is eased toward each frame when canFly or canChangeModelPosForSwim is set.
	/// </summary>
	private float targetModelYPos;
	private float myScale;
	private float highFlyingYPos;

	private int damageValue;

	private Enemy rotationTargetEnemy;

	private AudioSource attackSource;
	private AudioSource runningSource;
	private AudioSource startingSource;
	private AudioSource eatingSource;
	private AudioSource foodPickDropSource;

	private GameObject eatingObject;

	private Collider myCollider;

	private Animator modelAnimator;

	/// <summary>
	/// Replaced in Start by the model's starting local Y, so this default does not survive to
	/// runtime.
	/// </summary>
	public float groundedModelYPos = 0.04f;
	public float attackModelYPos = 0.5f;
	public float highFlyingYAddPos = 45f;
	public float runningVolume = 0.2f;
	
	/// <summary>
	/// -1 while no roof holds the player; otherwise the Y at which a roof stopped a high flight.
	/// </summary>
	private float highFlyingRoofPosY = -1f;

	// Use this for initialization
	void Start ()
	{
		modelAnimator = model.GetComponent<Animator>();
		
		if (ragdollSwitcher)
		{
			ragdollSwitcher.EnableRagdoll(false);
		}
		
		if (homeTransform)
		{
			// Moving homeTransform to the player's parent means it no longer follows the player
			// around.
			homeTransform.SetParent(transform.parent);
		}

		myTransform = transform;
		myRigidBody = GetComponent<Rigidbody>();

		state = Constants.PlayerState.kPlayerIdle;

		movingVec = Vector2.zero;

		isCameraRotationComplete = false;

		SetupAudioSources();
		
		rotationTargetEnemy = null;
		
		IncreaseDrag();

		SetGroundedPos();

		int level = Controller.GetLevel();
		
		// Scale grows 0.0125 per level above 1: level 1 gives 1.0, level 9 gives 1.1, and level 17
		// reaches the 1.2 cap used for every higher level.
		myScale = 1.0f + (level - 1) * 0.0125f;
		
		if(myScale > 1.2f)
		{
			myScale = 1.2f;
		}
		
		myTransform.localScale = Vector3.one * myScale;
		// Camera follow speed tracks scale, from 4.0 at scale 1.0 to 4.8 at the cap.
		Camera.main.GetComponent<CameraLookAt>().SetSpeed(myScale * 4.0f);
		
		UpdateDamageValue();
		
		if(damageValue > 200)
		{
			damageValue = 200;
		}

		myCollider = GetComponent<Collider>();
		
		// Taken after SetGroundedPos ran, so that call used the inspector value.
		groundedModelYPos = model.transform.localPosition.y;

		// Material and volume subscription run shortly after Start through Invoke; volume events
		// before then are not received.
		Invoke("UpdateMaterial", 0.2f);

		Invoke("RegisterForVolumeEvents", 0.25f);
	}

	void OnDestroy()
	{
		UnRegisterForVolumeEvents();
	}

	void RegisterForVolumeEvents()
	{
		GameController.SharedController().soundManager.AdjustVolume += HandleAdjustVolume;
	}

	void UnRegisterForVolumeEvents()
	{
		GameController.SharedController().soundManager.AdjustVolume -= HandleAdjustVolume;
	}

	void HandleAdjustVolume (float volume)
	{
		// The other sources take the volume as given, but the running loop stays at runningVolume
		// unless the volume is zero. Null checks matter because startingSource exists only after
		// SetupStartingSound has run.
		if (attackSource)
		{
			attackSource.volume = volume;
		}

		if (startingSource)
		{
			startingSource.volume = volume;
		}
		
		if (runningSource)
		{
			if(volume == 0f)
			{
				runningSource.volume = 0f;
			}
			else
			{
				runningSource.volume = runningVolume;
			}
		}
		
		if (eatingSource)
		{
			eatingSource.volume = volume;
		}

		if (foodPickDropSource)
		{
			foodPickDropSource.volume = volume;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if(state == Constants.PlayerState.kPlayerRunning || state == Constants.PlayerState.kPlayerWalking)
		{
			// x input turns the body at twice its value in degrees per second, e.g. x = 45 gives
			// 90 degrees per second.
			myTransform.Rotate(0.0f, movingVec.x * Time.deltaTime * 2.0f, 0.0f);

			// During high flight the body glides toward the high-flight height, or holds at the
			// roof height when a roof stopped it.
			if(state == Constants.PlayerState.kPlayerRunning && isHighFlying)
			{
				float posY = highFlyingYPos;
				
				if(isStoppedByRoof)
				{
					posY = highFlyingRoofPosY;
				}
				
				myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, new Vector3(myTransform.localPosition.x, posY, myTransform.localPosition.z), Time.deltaTime);
			}
		}
		
		Look();
		
		RotateOnSlope();
		
		if (canFly || canChangeModelPosForSwim)
		{
			model.transform.localPosition = Vector3.Lerp(model.transform.localPosition, new Vector3(model.transform.localPosition.x, targetModelYPos, model.transform.localPosition.z), Time.deltaTime * 10.0f);
		}
		
		if (state != Constants.PlayerState.kPlayerDead)
		{
			modelAnimator.SetFloat("SpeedY", movingVec.y);
			modelAnimator.SetFloat("SpeedX", movingVec.x);
			
			// Input with both components from 0 to under 1, such as (0.5, 0.3), counts as standing
			// still; any negative component keeps the current state.
			if(movingVec.y < 1.0f && movingVec.x < 1.0f && movingVec.y >= 0.0f && movingVec.x >= 0.0f)
			{
				SetState(Constants.PlayerState.kPlayerIdle);
			}
		}
	}
	
	void FixedUpdate()
	{
		DoPhysics();
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.CompareTag("Terrain") || other.gameObject.CompareTag("Water"))
		{
			if(state == Constants.PlayerState.kPlayerJumpingDown)
			{
				state = Constants.PlayerState.kPlayerIdle;
			}
			
			// Touching ground after a high flight ended (in air but no longer high flying) lands
			// the player and forces idle.
			if(isInAir && !isHighFlying && canHighFly)
			{
				isInAir = false;
				modelAnimator.SetTrigger("Idle");
				BecomeIdle(true);
			}
			
			if(other.gameObject.CompareTag("Water"))
			{
				isOnWater = true;
				GameController.SharedController().uiController.ShowDrinkButton(true);
				
				SetGroundedPos();
			}
		}
		else if (other.gameObject.CompareTag("Log"))
		{
			other.gameObject.GetComponent<Log>().Touch();
		}
		else if(other.gameObject.CompareTag("SpecialEffect"))
		{
			// Health loss depends on Constants.canAttack, while the hit reaction still goes
			// through TakeDamage's own idle check.
			if(state != Constants.PlayerState.kPlayerDead && !isInvincible)
			{
				if(Constants.canAttack)
				{
					GameController.SharedController().ApplyPlayerDamage(10);
				}
				
				TakeDamage();
			}
		}
		else if(other.gameObject.CompareTag("Roof"))
		{
			// A roof hit during high flight records the current height so Update holds the player
			// there instead of climbing on.
			if(isInAir && isHighFlying && canHighFly)
			{
				highFlyingRoofPosY = myTransform.localPosition.y;
				isStoppedByRoof = true;
			}
		}
	}
	
	void OnCollisionExit(Collision other)
	{
		if(other.gameObject.CompareTag("Water"))
		{
			isOnWater = false;
			GameController.SharedController().uiController.ShowDrinkButton(false);
			
			SetGroundedPos();
		}
		else if(other.gameObject.CompareTag("Roof"))
		{
			if(isInAir && canHighFly)
			{
				// Leaving the roof releases the hold and restores the -1 sentinel.
				isStoppedByRoof = false;
				highFlyingRoofPosY = -1f;
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("CaveArea"))
		{
			// The flag toggles on every entry into a CaveArea trigger, so the same trigger marks
			// both going into and coming out of the cave.
			isInCave = !isInCave;
			
			if(isInCave)
			{
				GameController.SharedController().soundManager.PlayCaveSound();
				
				other.GetComponent<CaveArea>().EnableFogEffect(true);
			}
			else
			{
				GameController.SharedController().soundManager.PlayNormalBackgroundSound();
				
				other.GetComponent<CaveArea>().EnableFogEffect(false);
			}
		}
		else if (other.CompareTag("WiseCat"))
		{
			other.gameObject.GetComponent<WiseObject>().PresentTip();
		}
		else if(other.CompareTag("Book"))
		{
			other.gameObject.GetComponent<Book>().Pick();
		}
		else if(other.gameObject.CompareTag("Mushroom"))
		{
			// While food is carried, nearby mushrooms are ignored, so eatingObject keeps pointing
			// at the carried item.
			if(!isPickingUpFood)
			{
				eatingObject = other.gameObject;
				GameController.SharedController().uiController.ShowEatButton(true);
				
				GameController.SharedController().uiController.ShowPickUpButton(true);
				GameController.SharedController().uiController.ShowDropDownButton(false);
			}
		}
		else if(other.CompareTag("QueenFoodEater"))
		{
			isUnderQueenEatingLimit = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.CompareTag("Mushroom"))
		{
			if(eatingObject != null && !isPickingUpFood)
			{
				eatingObject = null;
				GameController.SharedController().uiController.ShowEatButton(false);
				
				GameController.SharedController().uiController.ShowPickUpButton(false);
			}
		}
		else if(other.CompareTag("QueenFoodEater"))
		{
			isUnderQueenEatingLimit = false;
		}
	}

	// Plays the starting sound
	void PlayStartingSource()
	{
		startingSource.clip = startingClip[Controller.GetStartClipIndex()];
		startingSource.volume = Controller.GetSFXValue();
		startingSource.Play();
	}

	// Plays a random sound
	void PlayRandomSound()
	{
		startingSource.clip = randomSoundClip[Random.Range(0, randomSoundClip.Length)];
		startingSource.volume = Controller.GetSFXValue();
		startingSource.Play();
	}

	// Setup Starting Sound after a delay
	public IEnumerator SetupStartingSound()
	{
		// startingSource is created only here, half a second in; after the first clip a random
		// clip repeats every 30 seconds until Die cancels it.
		yield return new WaitForSeconds(0.5f);
		startingSource = GetAudioSource(startingClip[0], Controller.GetSFXValue());
		PlayStartingSource();
		
		InvokeRepeating ("PlayRandomSound", 30.0f, 30.0f);
	}

	// Setup audio sources
	void SetupAudioSources()
	{
		float sfxVol = Controller.GetSFXValue();
		
		attackSource = GetAudioSource(attackingClip[0], sfxVol);
		eatingSource = GetAudioSource(eatingClip, sfxVol);
		foodPickDropSource = GetAudioSource(foodDropClip, sfxVol);

		if(sfxVol == 0f)
		{
			runningSource = GetAudioSource(runningClip, 0f, true);
		}
		else
		{
			runningSource = GetAudioSource(runningClip, runningVolume, true);
		}
	}
	
	AudioSource GetAudioSource(AudioClip clip, float volume, bool loop = false)
	{
		// Each call adds a new AudioSource to this object with linear rolloff and no autoplay;
		// callers keep the returned reference.
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.playOnAwake = false;
		source.loop = loop;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.volume = volume;
		
		return source;
	}

	// Sets grounded model position
	void SetGroundedPos()
	{
		// Only models that fly or swim change model height; on water the target is swimmingYPos,
		// otherwise the grounded height.
		if(canFly || canChangeModelPosForSwim || canSwim)
		{
			if(isOnWater)
			{
				targetModelYPos = swimmingYPos;
			}
			else
			{
				targetModelYPos = groundedModelYPos;
			}
		}
	}

	// Sets flying position
	void SetFlyingPos()
	{
		if(canFly)
		{
			targetModelYPos = flyingModelYPos;
		}
	}

	// Sets attack position
	void SetAttackingPos()
	{
		if(canFly)
		{
			targetModelYPos = attackModelYPos;
		}
	}
	
	// Allows player to walk
	void Walk()
	{
		DecreaseDrag();
		
		// In the air only the InAir trigger fires and the state is left alone; on the ground the
		// state becomes walking.
		if(isInAir)
		{
			modelAnimator.SetTrigger("InAir");
		}
		else if(!isOnWater || (isOnWater && !canSwim))
		{
			SetState(Constants.PlayerState.kPlayerWalking);
		}
		else
		{
			SetState(Constants.PlayerState.kPlayerWalking);
		}
		
		// The flying clip plays in the air and the running clip on the ground.
		if(isInAir)
		{
			PlayRunningSound(true);
		}
		else
		{
			PlayRunningSound(false);
		}
		
		SetGroundedPos();
	}

	// Allows player to run
	void Run(bool isForced = false)
	{
		DecreaseDrag();

		// Swimmers on water are held to walking even when running is requested.
		if(!isOnWater || (isOnWater && !canSwim))
		{
			SetState(Constants.PlayerState.kPlayerRunning, isForced);
		}
		else
		{
			SetState(Constants.PlayerState.kPlayerWalking);
		}

		PlayRunningSound(true);
		
		// The model lifts to flying height only if the state really became running, which SetState
		// may refuse.
		if(state == Constants.PlayerState.kPlayerRunning)
		{
			SetFlyingPos();
		}
	}

	// Changing state
	void SetState(Constants.PlayerState newState, bool isForcing = false)
	{
		// A change is taken when the state differs and is not jumping, attacking or dead, or when
		// forced and not dead. For example, attacking to walking is refused unless forced, which
		// is why Attack's timer forces idle.
		if((state != newState && state != Constants.PlayerState.kPlayerJumpingUp && state != Constants.PlayerState.kPlayerJumpingDown && state != Constants.PlayerState.kPlayerAttacking && state != Constants.PlayerState.kPlayerDead) || (isForcing && state != Constants.PlayerState.kPlayerDead))
		{
			state = newState;
			
			if(newState == Constants.PlayerState.kPlayerIdle)
			{
				StopRunningSound();
			}
		}
	}
	
	// Physics
	void DoPhysics()
	{
		if (state == Constants.PlayerState.kPlayerWalking || state == Constants.PlayerState.kPlayerRunning)
		{
			if(!isHowling)
			{
				Vector3 forwardVec = transform.TransformDirection(Vector3.forward);
				Vector3 vel = forwardVec * movingVec.y;
				
				// Vertical velocity is kept so gravity and jumps still act while input sets
				// horizontal speed.
				vel.y = myRigidBody.velocity.y;
				myRigidBody.velocity = vel;
			}
		}
		else if(state == Constants.PlayerState.kPlayerJumpingUp)
		{
			// Time.deltaTime inside FixedUpdate is the fixed step, so at 0.02 s this adds 600
			// units of upward force per step; the downward push below gives 1000.
			myRigidBody.AddForce(Vector3.up * Time.deltaTime * 30000.0f);
		}
		
		if(state == Constants.PlayerState.kPlayerJumpingDown)
		{
			myRigidBody.AddForce(Vector3.down * Time.deltaTime * 50000.0f);
		}

		// After a high flight ends, a steady upward force of 300 slows the fall until
		// OnCollisionEnter lands the player.
		if(!isHighFlying && isInAir && canHighFly)
		{
			myRigidBody.AddForce(Vector3.up * 300.0f);
		}
	}

	IEnumerator GoToIdle(float delay, bool isForcing = false)
	{
		yield return new WaitForSeconds(delay);
		
		if(state != Constants.PlayerState.kPlayerDead)
		{
			// While high flying, the end of a timed action resumes running instead of idling, so
			// the flight carries on.
			if (isHighFlying)
			{
				Run(true);
			}
			else
			{
				BecomeIdle(isForcing);
			}
		}
	}
	
	IEnumerator GoToIdleForced(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if (state != Constants.PlayerState.kPlayerDead)
		{
			BecomeIdle(true);
		}
	}
	
	// Check x, z limits
	void CheckLimits()
	{
		// Each axis is checked on its own, so a position past both an x and a z bound is clamped
		// on both.
		if(myTransform.position.x > xUpLimit)
		{
			myTransform.position = new Vector3(xUpLimit, myTransform.position.y, myTransform.position.z);
		}
		else if(myTransform.position.x < xDownLimit)
		{
			myTransform.position = new Vector3(xDownLimit, myTransform.position.y, myTransform.position.z);
		}
		
		if(myTransform.position.z > zUpLimit)
		{
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, zUpLimit);
		}
		else if(myTransform.position.z < zDownLimit)
		{
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, zDownLimit);
		}
	}
	
	// Check enemies near byg
	void CheckForEnemies()
	{
		if(state != Constants.PlayerState.kPlayerDead)
		{
			// Non-mate enemies in range are provoked when they allow it, and every one of them is
			// marked unsafe.
			Collider[] cols = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, sphereRadius, enemyLayer.value);
			
			for(int i = 0; i < cols.Length; i++)
			{
				if(cols[i].gameObject.GetComponent<Enemy>())
				{
					Enemy enemy = cols[i].gameObject.GetComponent<Enemy>();
					
					if(enemy.extra != Constants.ExtraType.kExtraMate)
					{
						if(enemy.CanProvoke())
						{
							enemy.Provoked();
						}
						
						enemy.IsSafe = false;
					}
				}
			}
		}
	}
	
	void IncreaseDrag()
	{
	}

	void DecreaseDrag()
	{
	}

	void RotateOnSlope()
	{
		RaycastHit raycastHitInfo;
		
		Ray rangeRay = new Ray(myCollider.bounds.center, Vector3.down);
		
		// The ray runs from the collider centre for twice its half height, i.e. its full height,
		// against the Terrain layer only.
		if (Physics.Raycast(rangeRay, out raycastHitInfo, myCollider.bounds.extents.y * 2.0f, 
		                 1 << LayerMask.NameToLayer("Terrain")))
		{
			if (raycastHitInfo.transform.tag.Equals("Terrain"))
			{
				// Make the character rotate to the terrain slope
				Quaternion rot = Quaternion.FromToRotation(transform.up, raycastHitInfo.normal) * myTransform.rotation;
				rot.eulerAngles = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, rot.eulerAngles.z);
				// Turning is blended at rate 2 per second, so the body settles onto a slope over
				// several frames.
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rot, Time.deltaTime * 2.0f);
			}
			else
			{
				// A Terrain-layer hit without the Terrain tag levels the body, keeping only yaw.
				myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
			}
		}
	}
	
	void Look()
	{
		// The player turns toward its look target only while idle, taking damage or attacking.
		if (state == Constants.PlayerState.kPlayerIdle || 
		    state == Constants.PlayerState.kPlayerTakingDamage ||
		    state == Constants.PlayerState.kPlayerAttacking)
		{
			if (rotationTargetEnemy != null)
			{
				float dist = Vector3.Distance(rotationTargetEnemy.transform.position, myTransform.position);
				
				// Only a target within 20 units turns the player, and only yaw follows it, leaving
				// pitch and roll.
				if (dist < 20.0f)
				{
					Quaternion rot = Quaternion.LookRotation(rotationTargetEnemy.transform.position - myTransform.position);
					rot.eulerAngles = new Vector3(myTransform.eulerAngles.x, rot.eulerAngles.y, myTransform.eulerAngles.z);
					
					myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, Time.deltaTime * 5.0f);
				}
			}
		}
	}

	void PlayRunningSound(bool isFlying)
	{
		// The source is stopped before its clip is swapped between running and flying, and its
		// volume is reset to runningVolume or muted when SFX is zero.
		if (isFlying && runningSource.clip == runningClip)
		{
			runningSource.Stop();
			if(Controller.GetSFXValue() == 0f)
			{
				runningSource.volume = 0f;
			}
			else
			{
				runningSource.volume = runningVolume;
			}
			
			runningSource.clip = flyingClip;
		}
		else if (!isFlying && runningSource.clip == flyingClip)
		{
			runningSource.Stop();
			if(Controller.GetSFXValue() == 0f)
			{
				runningSource.volume = 0f;
			}
			else
			{
				runningSource.volume = runningVolume;
			}
			
			runningSource.clip = runningClip;
		}

		if (!runningSource.isPlaying)
		{
			runningSource.Play();
		}
	}

	public void StopRunningSound()
	{

		if (runningSource.isPlaying)
		{
			runningSource.Stop();
		}
	}

	void SendBackFamilyMembers()
	{
		for (int i = 0; i < soliders.Length; i++)
		{
			if (soliders[i])
			{
				soliders[i].BecomeIdle();
			}
		}
	}

	void ReleaseBall()
	{
		Fireball fb = Instantiate(fireballPrefab);
		
		// The fireball starts at the throwing hand and gets the player's transform and current
		// damage.
		fb.transform.parent = throwHandTransform;
		
		fb.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		
		fb.Throw(myTransform, damageValue);
	}

	public bool MakeLookAt(Enemy enemy)
	{
		// The first enemy to ask claims the look target and gets true; every later request, even
		// from the holder, returns false until the holder calls StopLookAt.
		if (rotationTargetEnemy == null)
		{
			rotationTargetEnemy = enemy;
			return true;
		}
		else if (rotationTargetEnemy != enemy)
		{
			return false;
		}
		
		return false;
	}
	
	public void StopLookAt(Enemy enemy)
	{
		if (rotationTargetEnemy != null)
		{
			if (rotationTargetEnemy == enemy)
			{
				rotationTargetEnemy = null;
			}
		}
	}
	#region PublicFunctions
	public Constants.PlayerState State
	{
		get
		{
			return state;
		}
	}
	
	public void Move(Vector2 movingVal)
	{
		if(isCameraRotationComplete)
		{
			movingVec = movingVal;
			
			float speedCoefficient = 1.0f;
			
			// Doubling applies only while the stamina bar can be depleted; e.g. y = 3 walks, but
			// with double run it becomes 6 and runs.
			if(isDoubleRun && GameController.SharedController().uiController.DepleteStaminaBar())
			{
				speedCoefficient = 2.0f;
			}
			
			movingVec.y *= speedCoefficient;
			
			Constants.PlayerState movingState = Constants.PlayerState.kPlayerIdle;
			
			// Forward input strictly between 0 and 4 walks; anything else, including 0 and
			// negative values, goes to Run, and Update can then settle small inputs to idle.
			if (movingVec.y < 4.0f && movingVec.y > 0.0f)
			{
				movingState = Constants.PlayerState.kPlayerWalking;
			}
			else
			{
				movingState = Constants.PlayerState.kPlayerRunning;
			}
			
			if(isHowling)
			{
				// Howling blocks movement by keeping the player idle.
				SetState(Constants.PlayerState.kPlayerIdle);
			}
			else
			{
				if(movingState == Constants.PlayerState.kPlayerWalking)
				{
					Walk();
				}
				else if(movingState == Constants.PlayerState.kPlayerRunning)
				{
					Run();
				}
				else if(state != Constants.PlayerState.kPlayerDead)
				{
					BecomeIdle(false);
				}
			}
		}
	}
	
	public void BecomeIdle(bool isForcing = false)
	{
		// In the air the InAir trigger fires, so the animation stays airborne even as the state
		// turns idle.
		if(isInAir)
		{
			modelAnimator.SetTrigger("InAir");
		}
		
		SetState(Constants.PlayerState.kPlayerIdle, isForcing);
		
		StopRunningSound();
		
		IncreaseDrag();
		
		SetGroundedPos();
	}
	
	public void Attack()
	{
		if(state != Constants.PlayerState.kPlayerDead)
		{
			modelAnimator.SetTrigger("Attack");
			modelAnimator.SetFloat("SpeedY", 0.0f);
			modelAnimator.SetFloat("SpeedX", 0.0f);
		
			// The attack lasts as long as the animator's current state reports; GoToIdle then
			// forces the state back.
			float time = modelAnimator.GetCurrentAnimatorStateInfo(0).length;

			SetState(Constants.PlayerState.kPlayerAttacking);
		
			Controller.SetPlayerAttackType();
		
			StopRunningSound();
		
			IncreaseDrag();

			SetAttackingPos();
		
			// Halving the velocity slows the player while the strike lands.
			myRigidBody.velocity /= 2.0f;
		
			StartCoroutine(GoToIdle(time, true));
		
			// Every living enemy within attackRadius of the collider centre takes damageValue at
			// once.
			Collider[] cols = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, attackRadius, enemyLayer.value);
		
			for(int i = 0; i < cols.Length; i++)
			{
				if(cols[i].gameObject.GetComponent<Enemy>())
				{
					Enemy enemy = cols[i].gameObject.GetComponent<Enemy>();
					
					if(enemy.State != Constants.EnemyState.kEnemyDead)
					{
						enemy.ApplyDamage(damageValue);
					}
				}
			}

			attackSource.clip = attackingClip[Controller.GetAttackClipIndex()];
			attackSource.Play();
		}
	}
	
	public void Die()
	{	
		if(state != Constants.PlayerState.kPlayerDead)
		{	
			modelAnimator.SetTrigger("Dead");
			modelAnimator.SetFloat("SpeedY", 0.0f);
			modelAnimator.SetFloat("SpeedX", 0.0f);

			// Forcing reaches dead from any state, and SetState refuses every change afterwards.
			SetState(Constants.PlayerState.kPlayerDead, true);
			
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			StopRunningSound();
			
			IncreaseDrag();
			
			SetGroundedPos();
			
			AudioSource deathSource = GetAudioSource(deathClip, Controller.GetSFXValue());
			deathSource.Play();
			// The death sound has its own source, removed once the clip has played.
			Destroy(deathSource, deathSource.clip.length);
			
			isDrinking = false;

			// Cancelling before re-invoking keeps one pending call, so helpers are sent idle a
			// second after death.
			CancelInvoke("SendBackFamilyMembers");
			
			CancelInvoke("PlayRandomSound");
			
			Invoke("SendBackFamilyMembers", 1.0f);
		}
	}
	
	void EnableRagdoll()
	{
		// Hands the body to the ragdoll: the Rigidbody and the model's box collider are destroyed
		// and the main collider is disabled, so normal movement and collisions stop.
		if (ragdollSwitcher)
		{
			Destroy (myRigidBody);
			myCollider.enabled = false;
			Destroy (model.GetComponent<BoxCollider>());
			ragdollSwitcher.EnableRagdoll(true);
		}
	}
	
	public float GetXJoystickValue()
	{
		return movingVec.x;
	}
	
	public bool CanTakeDamage()
	{
		if(state == Constants.PlayerState.kPlayerDead)
		{
			return false;
		}
		
		return true;
	}
	
	public void TakeDamage()
	{
		// Hits register only while idle and not invincible; the state then stays at taking damage
		// until the hit animation's length plus 0.05 s has passed.
		if(state == Constants.PlayerState.kPlayerIdle && !isInvincible)
		{
			SetState(Constants.PlayerState.kPlayerTakingDamage, true);
			
			StopRunningSound();
			
			IncreaseDrag();

			SetGroundedPos();
			
			// The string form of StopCoroutine reaches only coroutines started by name, as below.
			StopCoroutine("GoToIdleForced");
			
			modelAnimator.SetTrigger("GotHit");
			
			float time = modelAnimator.GetCurrentAnimatorStateInfo(0).length;
			
			StartCoroutine("GoToIdleForced", time + 0.05f);
		}
	}
	
	public void CameraRotationComplete()
	{
		isCameraRotationComplete = true;
		
		GameController.SharedController().CallEnemyGenerator();
	}

	#region AttackingSeq
	
	public void ThrowFireball()
	{
		GameController.SharedController().soundManager.PlayFireSound();
		ReleaseBall();
	}
	#endregion
	
	
	#region PowerUps
	
	public void ApplyInvincibility()
	{
		isInvincible = true;
		GameController.SharedController().soundManager.PlayInvincibilitySound();
		GameController.SharedController().effectsHandler.ShowFloorEffect();
		// Cancelling the pending turn-off first means each pickup restarts a full 10 second
		// window.
		CancelInvoke("TurnOffInvincibility");
		Invoke("TurnOffInvincibility", 10.0f);
	}
	
	public void ApplyHealing()
	{
		GameController.SharedController().HealPlayer(1.0f);
		GameController.SharedController().soundManager.PlayHealthRechargeSound();
		GameController.SharedController().effectsHandler.ShowHeartEffect();
	}
	
	public void ApplyThunderbolt()
	{
		GameController.SharedController().effectsHandler.ShowThunderEffect();
		// Damage lands half a second after the effect starts.
		Invoke("ApplyThunderEffect", 0.5f);
	}
	
	void ApplyThunderEffect()
	{
		Collider[] cols = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, sphereRadius, enemyLayer.value);
		
		for(int i = 0; i < cols.Length; i++)
		{
			Enemy enemy = cols[i].gameObject.GetComponent<Enemy>();
			
			// Colliders without an Enemy component and dead enemies are skipped.
			if(enemy && enemy.State != Constants.EnemyState.kEnemyDead)
			{
				enemy.ApplyDamage(damageValue);
			}
		}
	}
	
	void TurnOffInvincibility()
	{
		isInvincible = false;
	}
	#endregion
	
	public Constants.HelpState CallFamilyMembers()
	{
		// Returns kHelpNoEnemy when dead or when no living, visible enemy is inside sphereRadius;
		// otherwise every helper is sent at the nearest such enemy.
		if (state == Constants.PlayerState.kPlayerDead)
		{
			return Constants.HelpState.kHelpNoEnemy;
		}
		
		Constants.HelpState helpState = Constants.HelpState.kHelpNoEnemy;
		
		Collider[] cols = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, sphereRadius, enemyLayer.value);
		
		Enemy nearestEnemy = null;
		// -1 marks that no candidate has been found yet.
		float minDist = -1.0f;
		
		for(int i = 0; i < cols.Length; i++)
		{
			if(cols[i].gameObject.GetComponent<Enemy>())
			{
				Enemy enemy = cols[i].gameObject.GetComponent<Enemy>();
				
				float dist = Vector3.Distance(myTransform.position, enemy.transform.position);
				
				if(enemy.State != Constants.EnemyState.kEnemyDead && enemy.IsVisible)
				{
					if(minDist == -1.0f || dist < minDist)
					{
						minDist = dist;
						nearestEnemy = enemy;
					}
				}
			}
		}
		
		if(nearestEnemy != null)
		{
			helpState = Constants.HelpState.kHelpOn;
			
			float[] distArray = new float[soliders.Length];
			Vector3[] dirArray = new Vector3[soliders.Length];
			// Helpers one to four approach from the left, front, right and behind; a helper past
			// the fourth gets the array's zero vector.
			dirArray[0] = Vector3.left;
			dirArray[1] = Vector3.forward;
			dirArray[2] = Vector3.right;
			dirArray[3] = Vector3.back;
			
			float currRad = -3.0f;
			
			for(int i = 0; i < distArray.Length; i++)
			{	
				distArray[i] = currRad;
				currRad += 1.5f;
				
				if(i == (distArray.Length / 2) - 1)
				{
					currRad += 1.5f;
				}
			}
			
			int notActiveMateCount = 0;
			
			bool isAnyHelping = false;
			
			for(int i = 0; i < soliders.Length; i++)
			{
				bool got = soliders[i].Help(1.0f, dirArray[i], nearestEnemy.transform);
				
				if(!got)
				{
					notActiveMateCount++;
				}
				
				if(soliders[i].IsHelping)
				{
					isAnyHelping = true;
				}
			}
			
			// kHelpNoFamily comes only when no helper is helping and every Help call returned
			// false; any success or active helper gives kHelpOn.
			if(isAnyHelping)
			{
				helpState = Constants.HelpState.kHelpOn;
			}
			else
			{
				if(notActiveMateCount == soliders.Length)
				{
					helpState = Constants.HelpState.kHelpNoFamily;
				}
				else
				{
					helpState = Constants.HelpState.kHelpOn;
				}
			}
		}
		
		return helpState;
	}
	
	public void StartDoubleRun()
	{
		isDoubleRun = true;
	}
	
	public void EndDoubleRun()
	{
		isDoubleRun = false;
	}

	public void StartDrink()
	{
		isDrinking = true;
	}
	
	public void EndDrink()
	{
		isDrinking = false;
	}
	
	public void Eat(bool playSound = true)
	{
		// Eating needs the idle state and a food target. The first food eaten advances the
		// tutorial message, then workers are activated, the food is removed from the map and
		// hidden, and water is refilled.
		if(state == Constants.PlayerState.kPlayerIdle && eatingObject != null)
		{
			if(Controller.GetMessageType() == KTMessageType.kNone)
			{
				Controller.IncrementMessageType(KTMessageType.kFood);
				GameController.SharedController().ShowInstructions();
			}
			
			GameController.SharedController().workersController.ActivateWorkers();
			
			eatingObject.GetComponent<Food>().RemoveMapItem();
			eatingObject.gameObject.SetActive(false);
			eatingObject = null;
			
			if(playSound)
			{
				eatingSource.Play();
			}
			
			GameController.SharedController().RefillWater();
		}
		else if(eatingObject == null)
		{
			GameController.SharedController().uiController.ShowEatButton(false);
			GameController.SharedController().uiController.ShowPickUpButton(false);
			GameController.SharedController().uiController.ShowDropDownButton(false);
		}
	}
	
	public void Howl()
	{
		if(state != Constants.PlayerState.kPlayerDead)
		{
			isHowling = true;
		}
	}
	
	void StopHowling()
	{
		isHowling = false;
	}
	
	public void UpdateMaterial()
	{
		myRenderer.material = GameController.SharedController().editUI.GetComponent<EditPanel>().catMats[Controller.GetAvatarMatIndex()];
	}
	
	public void UpdateDamageValue()
	{
		damageValue = Controller.GetAttack();
	}
	
	public void PickedUpFood()
	{
		if(state != Constants.PlayerState.kPlayerDead && eatingObject != null)
		{
			// isPickingUpFood keeps trigger exits from clearing eatingObject while the food is
			// carried.
			isPickingUpFood = true;
			
			eatingObject.transform.position = foodPickupLocation.position;
			// Parenting to the pickup point's parent makes the food travel with the player.
			eatingObject.transform.parent = foodPickupLocation.parent;
			
			eatingObject.GetComponent<Food>().Pick();

			if(Controller.GetMessageType() == KTMessageType.kNone)
			{
				Controller.IncrementMessageType(KTMessageType.kFood);
				GameController.SharedController().ShowInstructions();
			}

			GameController.SharedController().workersController.ActivateWorkers();

			foodPickDropSource.clip = foodPickUpClip;
			foodPickDropSource.Play();
		}
		else if(eatingObject == null)
		{
			GameController.SharedController().uiController.ShowEatButton(false);
			GameController.SharedController().uiController.ShowPickUpButton(false);
			GameController.SharedController().uiController.ShowDropDownButton(false);
		}
	}
	
	public void DroppedFood()
	{
		if(state != Constants.PlayerState.kPlayerDead && eatingObject != null)
		{
			isPickingUpFood = false;
			
			eatingObject.transform.position = foodDropLocation.position;
			// The food's parent becomes the parent of the player's root, taking it out of the
			// player's hierarchy.
			eatingObject.transform.parent = myTransform.root.parent;
			
			eatingObject.GetComponent<Food>().Drop();
			
			// Inside the queen's feeding area the food is eaten silently and the queen fed, with
			// the queen tutorial steps advanced; elsewhere it stays in the world and the drop
			// sound plays.
			if(isUnderQueenEatingLimit)
			{
				if(Controller.GetMessageType() == KTMessageType.kQueenFood1 || Controller.GetMessageType() == KTMessageType.kQueenFood2)
				{
					Controller.IncrementMessageType(KTMessageType.kNone);
					GameController.SharedController().ShowInstructions();
					GameController.SharedController().workersController.ActivateSoliders();
				}
				
				// Eat(false) still applies its idle check before it consumes the food.
				Eat(false);
				
				queen.FeedQueen();
			}
			else
			{
				eatingObject = null;
				foodPickDropSource.clip = foodDropClip;
				foodPickDropSource.Play ();
			}
		}
		else if(eatingObject == null)
		{
			GameController.SharedController().uiController.ShowEatButton(false);
			GameController.SharedController().uiController.ShowPickUpButton(false);
			GameController.SharedController().uiController.ShowDropDownButton(false);
		}
	}
	
	public void FollowPlayer(bool follow)
	{
		hasOrderedFollowing = follow;
		
		bool hasSoliders = false;
		
		for(int i = 0; i < soliders.Length; i++)
		{
			if(follow)
			{
				soliders[i].FollowPlayer(this, true);
			}
			else
			{
				soliders[i].UnFollowPlayer();
			}
			
			if(soliders[i].IsSoliderUnlocked())
			{
				hasSoliders = true;
			}
		}
		
		// The message depends on whether any helper is unlocked, not on whether a helper obeyed.
		string text = "No Attack Bees Found";
		
		if(hasSoliders)
		{
			if(follow)
			{
				text = "The Attack Bees are Following You";
			}
			else
			{
				text = "You are on your Own";
			}
		}
		
		GameController.SharedController().ShowMessage(text, 3.0f);
	}
	
	public void StartHighFly()
	{
		if(canHighFly && !isHighFlying)
		{
			// High flight starts only from running or attacking.
			if(state == Constants.PlayerState.kPlayerRunning || state == Constants.PlayerState.kPlayerAttacking)
			{
				// The target height is set only when leaving the ground, e.g. from local Y 2 to 47
				// with the default 45 added.
				if(!isInAir)
				{
					highFlyingYPos = myTransform.localPosition.y + highFlyingYAddPos;
				}
				
				// Freezing Y position leaves Update's lerp as the only thing moving the player's
				// height.
				myRigidBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY;
				
				isHighFlying = true;
				isInAir = true;
			}
		}
	}
	
	public void EndHighFly()
	{
		if(canHighFly && isHighFlying)
		{
			// Unfreezing Y while isInAir stays set lets the lift in DoPhysics slow the descent
			// until landing clears it.
			myRigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY;
			
			isHighFlying = false;
		}
	}
	#endregion

	public float Speed
	{
		get
		{
			// Input y, including any double-run doubling, times the controller's speed multiplier.
			return movingVec.y * Controller.GetSpeed();
		}
	}

	public int DamageValue
	{
		get
		{
			return damageValue;
		}
	}

	public bool IsInvincible
	{
		get
		{
			return isInvincible;
		}
	}
	
	public bool CanBeFollowed
	{
		get
		{
			// True after FollowPlayer(true) until FollowPlayer(false).
			return hasOrderedFollowing;
		}
	}
}
