/*
 * Runs one enemy through a state machine kept in `state`. Reset puts the enemy in the free state.
 * Init places it on terrain or water, sets up its health bar and minimap marker, and leaves it
 * idle. A provoke, from a trigger or a forced call, switches it to running toward the player or a
 * captured mate. FixedUpdate steers and moves the rigidbody, Update eases a flyer's model height
 * and tilts the body to the ground, and trigger contacts start attacks that deal damage on a
 * repeating timer. ApplyDamage calls Die at zero health, and Remove then deactivates the dead
 * enemy. Reset must run before Init, because Init uses the rigidbody and transform that Reset
 * caches.
 */
using UnityEngine;
using System.Collections;
using EnergyBarToolkit;

public class Enemy : MonoBehaviour {

	public int maxHealth = 80;
	public int rewardValue = 60;
	public int smallColliderMultiplier = 1;
    public float flyingModelYPos = 1;
	public GameObject model;
	public Transform lineCastEnd;
	/// <summary>
	/// Heading that DoPhysics turns the enemy toward while it is in the forced-direction state; it
	/// starts as (-1,-1,-1).
	/// </summary>
	private Vector3 targetForcedDir = Vector3.one * -1;
	
	public Constants.EnemyType type;
	public Constants.ExtraType extra;
	public EnergyBar energyBar;
	public GameObject bloodEffect;
	public GameObject dieEffect;
	public LayerMask linecastTargetLayer;
	
	/// <summary>
	/// When set, the enemy keeps facing its target while running, starts attacks from trigger
	/// stays, and runs CheckForRemoval every 2 seconds instead of 5.
	/// </summary>
	public bool canAttack;
	public bool isSmall;
	/// <summary>
	/// Such enemies set themselves up in Start, are not deactivated by Reset, skip ground placement
	/// in Init and are not removed for distance. Leaving the generator trigger only stops the
	/// player looking at them.
	/// </summary>
	public bool isColliderTriggerEnemy;
	/// <summary>
	/// Lets a collider-trigger enemy pass CanProvoke. EnableComponents leaves the box collider
	/// alone when either this flag or isColliderTriggerEnemy is set.
	/// </summary>
	public bool canColliderTriggerEnemyBeAttacked;

	public bool canFly;
	/// <summary>
	/// Together with isOnWater, this keeps a dying body free to move vertically and turns its box
	/// collider into a trigger.
	/// </summary>
	public bool canDrown;
	/// <summary>
	/// Init silently kills and removes such an enemy if its downward placement ray lands on
	/// terrain.
	/// </summary>
	public bool onWaterOnly;
	public bool attackInAir;
	
	/// <summary>
	/// Init only activates such an enemy while the controller's message type equals
	/// instructionType, and its kill advances the instructions in Die.
	/// </summary>
	public bool isInstructionsDependent;

    /// <summary>
    /// Each hit on the player deals half of this with integer division, so 25 deals 12. Init forces
    /// it to 0 when Constants.canAttack is false.
    /// </summary>
    public int damageValue;
	/// <summary>
	/// DoPhysics sets horizontal velocity to forward × speed × Time.deltaTime, so speed 60 at a
	/// 0.02 s step gives a magnitude of 1.2.
	/// </summary>
	public int speed;
    public float normalModelYPos;

	public GameObject graphicPrefab;
    public Sprite icon;

	public AudioSource deathSource;
	public AudioSource attackSource;

    public string deadEnemyLayerName = "EnemyDead";
    public string originalEnemyLayerName = "Enemy";

	public RagdollSwitcher ragdollSwitcher;
	public bool enableRagdoll = false;
	/// <summary>
	/// Scales the current animator state length to get the ragdoll delay; a 2 s clip with 0.5
	/// switches after 1 s.
	/// </summary>
	public float ragdollEnableDelayMultiplier = 1;

    public KTMessageType instructionType;
	
	/// <summary>
	/// Free after Reset, idle after Init, running once provoked, attacking in contact range,
	/// changing or forced direction while turning, and dead after Die.
	/// </summary>
	private Constants.EnemyState state;
	private int health;
	
	/// <summary>
	/// Set true by Init and BecomeSafe and cleared when the generator trigger is entered; it is
	/// read only through IsSafe.
	/// </summary>
	private bool isSafe;
	/// <summary>
	/// Set once by Stop and cleared only by Reset. While it is set, a running enemy brakes and
	/// plays attack or idle, and DecreasePlayerHealth no longer re-provokes.
	/// </summary>
	private bool shouldStop;
	private bool isOnWater;
	
	/// <summary>
	/// Not cleared by Reset, so the boss message appears once for the lifetime of this component.
	/// </summary>
	private bool hasShownBossNotification;
	
	private Rigidbody myRigidbody;
	private Transform myTransform;
	private Transform playerTransform;
	private Vector3 targetDir;
    /// <summary>
    /// Height that Update eases the model toward. It only changes for flyers that have a model.
    /// </summary>
    private float targetModelYPos;
	private Renderer enemyRenderer;
	/// <summary>
	/// When non-null, the enemy chases and hurts this mate instead of the player, and it skips
	/// player-only steps such as look-at and distance removal. Init sets it and Reset clears it.
	/// </summary>
	private FamilyMember playerMate;
	private Animator myAnimator;
	private bl_MiniMapItem mapItem;
	
	/// <summary>
	/// Only collider-trigger enemies initialise themselves here.
	/// </summary>
	void Start() {
		if (isColliderTriggerEnemy) {
			Reset();
			Init();
		}
	}
	
	/// <summary>
	/// Other enemies hide their minimap item through Die.
	/// </summary>
	void OnDisable() {
		if (isColliderTriggerEnemy) {
			HideMiniMapItem();
		}
	}
	
	/// <summary>
	/// Stops every pending Invoke and InvokeRepeating on this behaviour, including the
	/// CheckForRemoval and damage timers.
	/// </summary>
	void OnDestroy() {
		CancelInvoke();
	}

	void OnCollisionEnter(Collision other) {
		// Die sets the dead state first, which Remove requires before it deactivates the enemy.
		if (other.gameObject.CompareTag("BoundaryCollider")) { // Check for boundary collision
			Die(false);
			Remove();
		} else if (other.gameObject.CompareTag("Water")) { // If colliding with water
			isOnWater = true;
			
			// The trigger fires only while running and not already swimming, so repeated water
			// contacts do not restart the animation.
			if (myAnimator.ContainsParam("Swim") && state == Constants.EnemyState.kEnemyRunning) {
				if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Swim")) {
					myAnimator.SetTrigger("Swim");
				}
			}
			
			if(canFly && state == Constants.EnemyState.kEnemyDead) { // If enemy that can fly is dead, adjust to be ragdoll-like (fly)
				FreezeAllConstraints();
			}
		} else { // If not boundary collision or water
			if (canFly && other.gameObject.CompareTag("Terrain") && state == Constants.EnemyState.kEnemyDead) { // If enemy that can fly is dead, adjust to be ragdoll-like (ground)
				FreezeAllConstraints();
			}
		}
	}
	
	/// <summary>
	/// An enemy is provoked by the generator trigger only if it is idle and provokable, the player
	/// is alive and its extra is not a mate. IsSafe is cleared even when no provoke happens.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag("EnemyGeneratorTrigger")) {
			KTPlayer player = GameController.SharedController().player;
			if (player.State != Constants.PlayerState.kPlayerDead && extra != Constants.ExtraType.kExtraMate) {
				if (CanProvoke()) {
					Provoked();					
				}
				
				IsSafe = false;
			}
		}
	}

	void OnCollisionExit(Collision other) {
		if (other.gameObject.CompareTag("Water")) { // If colliding with water
			isOnWater = false;
			
			// Only animators that have a Swim parameter are switched back to Run when the enemy
			// leaves the water.
			if (myAnimator.ContainsParam("Swim") && state == Constants.EnemyState.kEnemyRunning) {
				if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run")) {
					myAnimator.SetTrigger("Run");
				}
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject.CompareTag("EnemyGeneratorTrigger")) {
			if (!isColliderTriggerEnemy) {
				BecomeSafe();
			} else {
				StopLooking();
			}
		} else if (other.CompareTag("AttackCheckCollider")) {
			EndAttack();
		}
	}
	
	/// <summary>
	/// Called every physics step inside the attack check collider. CheckForAttack starts the attack
	/// once, then keeps turning the enemy toward its target.
	/// </summary>
	void OnTriggerStay(Collider other) {
		if (state == Constants.EnemyState.kEnemyAttacking || state == Constants.EnemyState.kEnemyRunning) {
			if (canAttack) {
				if (other.CompareTag("AttackCheckCollider")) {
					CheckForAttack();
				}
			}
		}
	}
	
	void Update() {
		if(state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyChangingDirection || state == Constants.EnemyState.kEnemyAttacking) {
            if (canFly && model != null) { // If enemy can fly, adjust to flying height when above water and touching terrain
                // A lerp factor of 2 × deltaTime closes about 3.3% of the remaining gap per frame
                // at 60 fps.
                model.transform.localPosition = Vector3.Lerp(model.transform.localPosition, new Vector3(model.transform.localPosition.x, targetModelYPos, model.transform.localPosition.z), Time.deltaTime * 2);
            }
			
			// Ground tilting is skipped while attacking and while the controller disallows
			// interaction.
			if (state != Constants.EnemyState.kEnemyAttacking && GameController.SharedController().CanInteract) { //Smart Physics
				RotateOnSlope(); //Smart Physics
			}
		}
	}
	
	void FixedUpdate() {
		DoPhysics();
	}
	
	void SetFlyingModelPos() {
        if (canFly && model != null) {
            targetModelYPos = flyingModelYPos;
        }
	}
	
	void SetGroundedModelPos() {
		if (canFly && model != null) {
			targetModelYPos = normalModelYPos;
		}
	}
	
	/// <summary>
	/// The first call switches to attacking, picks a flying height if the enemy is on water and
	/// attacks in air, and schedules damage ticks. Later calls only turn the enemy.
	/// </summary>
	void CheckForAttack() {
		if (state != Constants.EnemyState.kEnemyAttacking) {
			state = Constants.EnemyState.kEnemyAttacking;
			myAnimator.SetTrigger("Attack");
			if (isOnWater && attackInAir) {
				SetFlyingModelPos();
			} else {
				SetGroundedModelPos();
			}
			
			// Cancelling first means re-entering the attack never stacks a second damage timer.
			CancelInvoke("DecreasePlayerHealth");
			CheckForPlayerRotation();
			float time = myAnimator.GetCurrentAnimatorStateInfo(0).length; //attack anim
            // With a state length of 1.2 s, the first hit lands at 0.6 s and the next every 0.6 s
            // after.
            InvokeRepeating("DecreasePlayerHealth", time / 2, time / 2);
            if (attackSource) {
                attackSource.Play();
            }
		}
		
		if (playerMate == null) {
			targetDir = Vector3.Normalize(playerTransform.position - myTransform.position);
		} else {
			targetDir = Vector3.Normalize(playerMate.transform.position - myTransform.position);
		}
		
		// Flattening the direction keeps the turn on the horizontal plane.
		targetDir.y = 0;
		myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.deltaTime * 2);
	}
	
	/// <summary>
	/// Stops the hits and sends the enemy back to running through a forced provoke.
	/// </summary>
	void EndAttack() {
		if (state == Constants.EnemyState.kEnemyAttacking) {
			CancelInvoke("DecreasePlayerHealth");
			Provoked(true);
		}
	}
	
	/// <summary>
	/// Plays the boss sound on each provoke. Only EnemyBoss shows the one-time notification.
	/// </summary>
	void ShowBossNotification() {
		if (GetComponent<EnemyBoss>()) {
			GetComponent<EnemyBoss>().PlayBossSound();
			
			if (!hasShownBossNotification) {
				GameController.SharedController().ShowAchNotification("The Boss is After You!", 16);
				hasShownBossNotification = true;
			}
		} else if (GetComponent<EnemyClanBoss>()) {
			GetComponent<EnemyClanBoss>().PlayBossSound();
		}
	}
	
	void StopLooking() {
		if (playerMate == null) {
			playerTransform.GetComponent<KTPlayer>().StopLookAt(gameObject.GetComponent<Enemy>());
		}
	}
	
	void CheckForPlayerRotation() {
		if (playerMate == null) {
			KTPlayer player = playerTransform.GetComponent<KTPlayer>();
			player.MakeLookAt(gameObject.GetComponent<Enemy>());
		}
	}
	
	/// <summary>
	/// On each tick, an attacking enemy damages a target that can take damage. If the target cannot
	/// take damage, BecomeSafe cancels this timer. Otherwise, unless stopped, the enemy is forced
	/// back to running.
	/// </summary>
	void DecreasePlayerHealth() {
		if (playerMate == null) {
			KTPlayer player = playerTransform.GetComponent<KTPlayer>();
			
			if (state == Constants.EnemyState.kEnemyAttacking && player.CanTakeDamage()) {
				GameController.SharedController().ApplyPlayerDamage(damageValue / 2);
				player.TakeDamage();
				CheckForPlayerRotation();
			} else if(!player.CanTakeDamage()){
				BecomeSafe();
			} else if (!shouldStop) {
				Provoked(true);
			}
		} else {
			if (state == Constants.EnemyState.kEnemyAttacking && playerMate.CanBeAttacked()) {
				playerMate.ApplyDamage();
				CheckForPlayerRotation();
			} else if(!playerMate.CanBeAttacked()){
				BecomeSafe();
			} else if(!shouldStop) {
				Provoked(true);
			}
		}
	}
	
	/// <summary>
	/// Casts from the collider centre to lineCastEnd. The start is half an extent above centre for
	/// small enemies (times smallColliderMultiplier) and below it otherwise; extents.y 2 gives +1
	/// or -1. Hitting the player, another enemy or terrain turns the enemy at 1000°/s about Y, and
	/// a clear line returns it to running.
	/// </summary>
	void CheckInFront() {
		RaycastHit hitInfo;
		float colliderY = 0;
		if(isSmall) {
			colliderY = GetComponent<Collider>().bounds.extents.y / 2 * smallColliderMultiplier;
		} else {
			colliderY = -(GetComponent<Collider>().bounds.extents.y / 2);
		}
		bool hitTarget = Physics.Linecast(new Vector3(GetComponent<Collider>().bounds.center.x, GetComponent<Collider>().bounds.center.y + colliderY, GetComponent<Collider>().bounds.center.z), lineCastEnd.position, out hitInfo);
		
		if (hitTarget) {
			if (hitInfo.transform.CompareTag("Player") || hitInfo.transform.GetComponent<Enemy>() || hitInfo.transform.CompareTag("Terrain")) {
				if (hitInfo.transform.gameObject != gameObject) {
					if (state != Constants.EnemyState.kEnemyChangingDirection) {
						state = Constants.EnemyState.kEnemyChangingDirection;
					}
					
					myTransform.Rotate(Vector3.up * Time.deltaTime * 1000);
				}
			}
		} else {
			if (state == Constants.EnemyState.kEnemyChangingDirection) {
				state = Constants.EnemyState.kEnemyRunning;
			}
		}
	}
	
	/// <summary>
	/// A player-targeting, non-collider-trigger enemy more than 300 units away dies silently.
	/// Remove is not called here, and mate-targeting enemies are skipped.
	/// </summary>
	void CheckForRemoval() {
		float distance = 0;
		
		if (playerMate == null) {
			distance = Vector3.Distance(myTransform.position, playerTransform.position);
            if (!isColliderTriggerEnemy && distance > 300) {
				Die(false);
			}
		}
	}
	
	bool isPlayerOnLeft() {
		Vector3 relativePos = Vector3.zero;
		
		if (playerMate == null) {
			// In local space, a negative x means the target is on the enemy's left.
			relativePos = myTransform.InverseTransformPoint(playerTransform.position);
		} else {
			relativePos = myTransform.InverseTransformPoint(playerMate.transform.position);
		}
		
		if (relativePos.x < 0.0) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Attackers keep their own facing. Others copy the target's forward, so they start running the
	/// same way the target faces.
	/// </summary>
	void CalculateInitialDirection() {
		if (canAttack) {
			targetDir = myTransform.forward;
		} else { 
			if (playerMate == null) {		
				targetDir = playerTransform.forward;
			} else {
				targetDir = playerMate.transform.forward;
			}
		}
	}
	
	/// <summary>
	/// dirToPlayer points from the target to the enemy. Only when its normalised vertical part
	/// exceeds ±0.02 is targetDir replaced by local forward bent 0.4 sideways: to the right when
	/// the target is on the left, to the left otherwise. Else the previous targetDir stays.
	/// </summary>
	void CalculateMoveDirection() {
		Vector3 dirToPlayer = Vector3.zero;
		
		if (playerMate == null) {
			dirToPlayer = myTransform.position - playerTransform.position;
		} else {
			dirToPlayer = myTransform.position - playerMate.transform.position;
		}
		
		dirToPlayer.Normalize();
		Vector3 localForward = myTransform.InverseTransformDirection(myTransform.forward);
		if (dirToPlayer.y > 0.02f || dirToPlayer.y < -0.02f) {
			if(isPlayerOnLeft()) {
				targetDir = myTransform.TransformDirection(new Vector3(0.4f, localForward.y, localForward.z));
			} else {
				targetDir = myTransform.TransformDirection(new Vector3(-0.4f, localForward.y, localForward.z));
			}
		}
	}

	/// <summary>
	/// The outer test admits idle, but only running moves the body; idle enemies are left untouched
	/// here.
	/// </summary>
	void DoPhysics() {
		if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyIdle) {
			if(state == Constants.EnemyState.kEnemyRunning) {
				if(canAttack) { //If the enemy can attack, keep him looking at the player
					if(playerMate == null) {
						targetDir = Vector3.Normalize(playerTransform.position - myTransform.position);
					} else {
						targetDir = Vector3.Normalize(playerMate.transform.position - myTransform.position);
					}
					targetDir.y = 0;
				} else {
					CalculateMoveDirection();
				}
				
				if (!shouldStop) {
					myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.fixedDeltaTime * 2);
					
					Vector3 velocity = myTransform.forward * speed * Time.deltaTime;
					// Keeping the rigidbody's own vertical velocity lets gravity and slopes still
					// act.
					velocity.y = myRigidbody.velocity.y;
					myRigidbody.velocity = velocity;
				} else {
					// A factor of 10 × fixedDeltaTime removes 20% of horizontal speed per 0.02 s
					// step.
					myRigidbody.velocity = Vector3.Lerp(myRigidbody.velocity, new Vector3(0, myRigidbody.velocity.y, 0), Time.fixedDeltaTime * 10);

					if (canAttack) {
						if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
							myAnimator.SetTrigger("Attack");
						}
					} else {
						if(!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
							myAnimator.SetTrigger("Idle");
						}
					}
				}
			}
		}	
		else if(state == Constants.EnemyState.kEnemeyChangingForcedDirection) { //Smart Physics
			myTransform.forward = Vector3.Slerp(myTransform.forward, targetForcedDir, Time.fixedDeltaTime * 10);
			// This is the distance between the two direction vectors; below 0.1 the turn counts as
			// done.
			float distance = Vector3.Distance(myTransform.forward, targetForcedDir);
			
			if(distance < 0.1f){
				state = Constants.EnemyState.kEnemyRunning;
			}
		}
	}
	
	void RotateOnSlope() { //Smart Physics
		AdjustRotation();
	}
	
	/// <summary>
	/// Casts down from the collider centre for extents.y × 5, or × 10 for small enemies, so extents
	/// 0.5 reaches 2.5 units. Terrain or water blends the body's up toward the hit normal. Any
	/// other hit keeps only yaw, and no hit leaves the rotation unchanged.
	/// </summary>
	void AdjustRotation() { //Smart Physics
		RaycastHit hit;

		Ray ray = new Ray(GetComponent<Collider>().bounds.center, Vector3.down);
		
		float checkDistance = 5;
		if(isSmall) {
			checkDistance = 10;
		}
		
		if (Physics.Raycast(ray, out hit, GetComponent<Collider>().bounds.extents.y * checkDistance)) {
			
			if (hit.transform.tag.Equals("Terrain") || hit.transform.tag.Equals("Water")) {
				Quaternion quat = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;
				quat.eulerAngles = new Vector3(quat.eulerAngles.x, quat.eulerAngles.y, quat.eulerAngles.z);
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, quat, Time.deltaTime * 10);
			} else {
				myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
			}
		}
	}
	
	void FreezeAllConstraints() {
		myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}
	
	/// <summary>
	/// Hides the bar, marks the enemy dead, stops horizontal motion and moves it to the dead layer.
	/// </summary>
	void Die(bool shouldPlaySound) {
		energyBar.gameObject.SetActive(false);
		state = Constants.EnemyState.kEnemyDead;
		myRigidbody.velocity = new Vector3(0, myRigidbody.velocity.y, 0);
	
		// Flyers and drowning enemies keep Y free so they can fall or sink. Everything else is
		// frozen in place.
		if (canFly || (canDrown && isOnWater)) {
			myRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
		} else {
			myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
	
		gameObject.layer = LayerMask.NameToLayer(deadEnemyLayerName);

		// Only ApplyDamage passes true, so silent deaths from boundary, distance or bad placement
		// skip the sound, rewards, boss handling, energy refill, mate rescue and instruction
		// steps.
		if (shouldPlaySound) {
			if (deathSource) {
				deathSource.Play();
			}
			
			if (GetComponent<InvadingEnemy>()) {
				GetComponent<InvadingEnemy>().Died();
			}
			
			CheckForBossKill();
			CheckForEnemyClanBossKill();
		
			GameController.SharedController().RefillEnergy();

			if (playerMate != null) {
				GameController.SharedController().StopSaveTimer();
				GameController.SharedController().ShowMessage("Mate Saved!", 3);
			}

			// An ant instruction activates the spider next. Any other instruction completes part
			// 1, then unlocks and activates the spider boss.
			if (isInstructionsDependent) {
                Controller.IncrementMessageType(KTMessageType.kNone);
                GameController.SharedController().ShowInstructions();
				
                if (instructionType == KTMessageType.kEnemyAnt) {
                    GameController.SharedController().workersController.ActivateSpider();
                } else {
					GameController.SharedController().ShowAchNotification("Part 1 Complete!!", 10);
					StartCoroutine(GameController.SharedController().ShowMessageAfterDelay("Establish your Dominance", 3));
					GameController.SharedController().soundManager.PlayPartCompleteSound();
					Controller.SetUnlockBoss(Constants.EnemyBossType.kBossSpider);
					GameController.SharedController().workersController.ActivateBoss(Constants.EnemyBossType.kBossSpider);
                }
			}
		}
		
		// Animators with a Dead parameter play it, and a flyer's model drops to normal height at
		// once. Otherwise dieEffect is toggled off and on to restart it, the collider becomes a
		// trigger, and the mesh is hidden later.
		if (myAnimator.ContainsParam("Dead")) {
			myAnimator.SetTrigger("Dead");
            SetGroundedModelPos();
			if(canFly) model.transform.localPosition = new Vector3(model.transform.localPosition.x, normalModelYPos, model.transform.localPosition.z);
			
			if (enableRagdoll && ragdollSwitcher!=null) {			
				float time = myAnimator.GetCurrentAnimatorStateInfo(0).length;
				Invoke("EnableRagdoll", time * ragdollEnableDelayMultiplier);
			}
		} else if (dieEffect) {
			GetComponent<Collider>().isTrigger = true;
			if (dieEffect.activeSelf) {
				dieEffect.SetActive(false);
			}
			
			dieEffect.SetActive(true);
			StartCoroutine(TurnOffRenderer());
		}

		// Cancels a registration still pending from Init's 0.2 s delay before unsubscribing, so
		// the handler cannot attach after death.
		CancelInvoke("RegisterForVolumeEvents");
		UnRegisterForVolumeEvents();
		
		// Untagging makes tag checks elsewhere stop matching this object.
		gameObject.tag = "Untagged";

        if (canDrown && isOnWater) {
            GetComponent<BoxCollider>().isTrigger = true;
        }		
		
		StopLooking();
		HideMiniMapItem();
	}

    void HideMiniMapItem() {
        if (mapItem != null) {
            mapItem.DestroyItem(true);
        }
    }

	/// <summary>
	/// Adds a marker with a fixed size of 10 and interaction disabled; its off-screen flag is off.
	/// </summary>
	void CreateMiniMapItem() {
		mapItem = gameObject.AddComponent<bl_MiniMapItem>();
		mapItem.GraphicPrefab = graphicPrefab;
		mapItem.Icon = icon;
		mapItem.Size = 10;
		mapItem.OffScreen = false;
        mapItem.isInteractable = false;
        mapItem.BorderOffScreen = 0.01f;
        mapItem.OffScreenSize = 10;
        mapItem.m_Effect = ItemEffect.None;
	}
	
	void CheckForBossKill() {
		if (GetComponent<EnemyBoss>()) {
			GetComponent<EnemyBoss>().Killed();
		}
	}
	
	void CheckForEnemyClanBossKill() {
		if (GetComponent<EnemyClanBoss>()) {
			GetComponent<EnemyClanBoss>().Killed();
		}
	}
	
	/// <summary>
	/// Conditions are rechecked because this runs after a delay. Removing the rigidbody and
	/// disabling the box collider leave only the ragdoll's physics.
	/// </summary>
	void EnableRagdoll() {
		if (ragdollSwitcher != null && enableRagdoll) {
			myAnimator.Stop();
			Destroy(GetComponent<Rigidbody>());
			GetComponent<BoxCollider>().enabled = false;
			ragdollSwitcher.EnableRagdoll(true);
		}
	}
	
	void KillEnemyClan(int clanNumber) {
		// Controller.KillEnemyClan returns whether every clan is now dead, which selects the
		// message and sound.
		bool allClansDead = Controller.KillEnemyClan(clanNumber);
		
		if (allClansDead) {
			GameController.SharedController().ShowTipText("All Clans have been Defeated!!", 3);
			GameController.SharedController().soundManager.PlayAllClanBossesDefeatSound();
		} else {
			GameController.SharedController().ShowTipText("Clan Boss Defeated!", 3);
			GameController.SharedController().soundManager.PlayClanBossDefeatSound();
		}
	}
	
	/// <summary>
	/// Hides the first child renderer 0.25 s after the die effect starts.
	/// </summary>
	IEnumerator TurnOffRenderer() {
		yield return new WaitForSeconds(0.25f);
		
		//Mesh is a child of gameObject
		if (gameObject.GetComponentInChildren<Renderer>()) {
			gameObject.GetComponentInChildren<Renderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// Adds rewardValue to the currency and reports it with the enemy's type and extra.
	/// </summary>
	void UpdateStats() {
		Controller.UpdateCurrency(rewardValue);
		GameController.SharedController().UpdateData(rewardValue, type, extra);
	}
	
	/// <summary>
	/// Acts only in the free or idle state, and also grounds a flyer's model.
	/// </summary>
	void PlayIdleAnimation() {
		if (state == Constants.EnemyState.kEnemyFree || state == Constants.EnemyState.kEnemyIdle) {
			myAnimator.SetTrigger("Idle");
            SetGroundedModelPos();
		}
	}
	
	void RepeatIdleAnimation() {
		PlayIdleAnimation();
	}
	
	IEnumerator StopBlood() {
		yield return new WaitForSeconds(1);
		bloodEffect.SetActive(false);
	}
	
	/// <summary>
	/// Only enemies with PhysicalIdleMovement wander. The flyer height is set directly because
	/// Update's height easing runs only in moving states.
	/// </summary>
	void SetupIdleMovement() {
		if (gameObject.GetComponent<PhysicalIdleMovement>()) {
			myAnimator.SetTrigger("Run");
            if (canFly) model.transform.localPosition = new Vector3(model.transform.localPosition.x, flyingModelYPos, model.transform.localPosition.z);
			gameObject.GetComponent<PhysicalIdleMovement>().InitMovement(speed);
		}
	}
	
	/// <summary>
	/// Provoked passes false; external EnableComponents calls pass true.
	/// </summary>
	void StopIdleMovement(bool canResume) {
		if (gameObject.GetComponent<PhysicalIdleMovement>()) {
            if (canFly) model.transform.localPosition = new Vector3(model.transform.localPosition.x, normalModelYPos, model.transform.localPosition.z);
			PlayIdleAnimation();
			gameObject.GetComponent<PhysicalIdleMovement>().StopMovement(canResume);
		}
	}
	
	void ContinueIdleMovement() {
		if (gameObject.GetComponent<PhysicalIdleMovement>()) {
            if (canFly) model.transform.localPosition = new Vector3(model.transform.localPosition.x, flyingModelYPos, model.transform.localPosition.z);
			
			myAnimator.SetTrigger("Run");
			gameObject.GetComponent<PhysicalIdleMovement>().ResumeMovement();
		}
	}
	
	void StopSpecialEffects() {
		if (gameObject.GetComponent<SpecialEffectEnemy>()) {
			gameObject.GetComponent<SpecialEffectEnemy>().Stop();
		}
	}
	
	/// <summary>
	/// Draws the non-small CheckInFront line, from half an extent below centre to lineCastEnd.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawLine(new Vector3(GetComponent<Collider>().bounds.center.x, GetComponent<Collider>().bounds.center.y - GetComponent<Collider>().bounds.extents.y / 2, GetComponent<Collider>().bounds.center.z), lineCastEnd.position);
	}
	
	/// <summary>
	/// Acts on idle enemies, or on any living enemy when forced. EnableComponents runs before the
	/// state becomes running because it only acts in idle, free or forced-direction states. When
	/// forced from attacking, it does nothing.
	/// </summary>
	public void Provoked(bool isForced = false) {
		if (state == Constants.EnemyState.kEnemyIdle || (isForced && state != Constants.EnemyState.kEnemyDead)) {
			StopIdleMovement(false);
			EnableComponents(true);
			// Releases the full freeze left by Stop or EnableComponents(false), keeping only
			// rotation locked.
			if (myRigidbody.constraints == RigidbodyConstraints.FreezeAll) {
				myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			}
			
			CalculateInitialDirection();
			state = Constants.EnemyState.kEnemyRunning;
			if (isOnWater && myAnimator.ContainsParam("Swim")) {
				myAnimator.SetTrigger("Swim");
			} else {
				myAnimator.SetTrigger("Run");
			}
			SetFlyingModelPos();
			
			ShowBossNotification();
			StopSpecialEffects();
		}
	}
	
	/// <summary>
	/// Returns the enemy to the free state at full health, with its target cleared, timers
	/// cancelled, original layer, solid collider, rotation-only constraints and a visible renderer.
	/// Non-collider-trigger enemies are then deactivated.
	/// </summary>
	public void Reset() {
        if (model == null) {
            model = gameObject;
        }
		
		if (myAnimator == null) {
			myAnimator = model.GetComponent<Animator>();
		}

		CancelInvoke();
		
		if (GameController.SharedController().player != null && playerTransform == null) {
			playerTransform = GameController.SharedController().player.transform;
		}
        gameObject.layer = LayerMask.NameToLayer(originalEnemyLayerName);
		
		playerMate = null;
		state = Constants.EnemyState.kEnemyFree;
		PlayIdleAnimation();
		health = maxHealth;
		shouldStop = false;
		GetComponent<Collider>().isTrigger = false;
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		
		if (enemyRenderer == null) {
			enemyRenderer = GetComponentInChildren<Renderer>();
		}
		
		myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		
		float colliderY = 0;
		if(isSmall) {
			colliderY = GetComponent<Collider>().bounds.extents.y / 2 * smallColliderMultiplier;
		} else {
			colliderY = -(GetComponent<Collider>().bounds.extents.y / 2);
		}
		
		if (gameObject.GetComponentInChildren<Renderer>()) {
			if(!gameObject.GetComponentInChildren<Renderer>().enabled) {
				gameObject.GetComponentInChildren<Renderer>().enabled = true;
			}
		}
		
		// Puts lineCastEnd at the same height offset CheckInFront starts from, so the cast runs
		// level; extents.y 1 on a non-small enemy puts it 0.5 below centre.
		lineCastEnd.position = new Vector3(lineCastEnd.position.x, GetComponent<Collider>().bounds.center.y + colliderY, lineCastEnd.position.z);
		
		if (!isColliderTriggerEnemy) {
			gameObject.SetActive(false);
		}
	}
	
	public void Init(FamilyMember mate = null) {
		// An instruction-gated enemy whose message is not current is deactivated before any setup.
		if (isInstructionsDependent && Controller.GetMessageType() != instructionType) {
			gameObject.SetActive(false);
			return;
		}
		
		CreateMiniMapItem();

        if (model == null) {
            model = gameObject;
        }
		
		if (myAnimator == null) {
			myAnimator = model.GetComponent<Animator>();
		}

		if (!Constants.canAttack) {
			damageValue = 0;
		}

		if (ragdollSwitcher != null) {
			ragdollSwitcher.EnableRagdoll(false);
		}
		
		playerMate = mate;
		isSafe = true;
		state = Constants.EnemyState.kEnemyIdle;
		
		energyBar.gameObject.SetActive(true);
		energyBar.SetValueMax(maxHealth);
		// Shows health as set by Reset, which is full health after a Reset.
		energyBar.SetValueCurrent(health);		
		
		FilledRendererUGUI filled = energyBar.gameObject.GetComponent<FilledRendererUGUI>();
		filled.spriteBarColor = Color.green;
		          
        gameObject.layer = LayerMask.NameToLayer(originalEnemyLayerName);
		myRigidbody.drag = 0;
		
		if (attackSource) {
			attackSource.volume = Controller.GetSFXValue();
		}
		
		if (deathSource) {
			deathSource.volume = Controller.GetSFXValue();
		}

		if (canDrown) {
			GetComponent<BoxCollider>().isTrigger = false;
		}

		bool shouldEnable = false;
		
		if (!isColliderTriggerEnemy) {
			myTransform.eulerAngles = Vector3.zero;
			
			RaycastHit hitInfo;
			// No hit, a hit that is neither terrain nor water, or terrain for a water-only enemy
			// makes the enemy die silently and be removed.
			if (Physics.Raycast(myTransform.position, Vector3.down, out hitInfo, Mathf.Infinity, GameController.SharedController().enemyGenerator.enemyPlacementLayer.value)) {
				if (hitInfo.transform.tag.Equals("Terrain") || hitInfo.transform.tag.Equals("Water")) {
					if (onWaterOnly && hitInfo.transform.tag.Equals("Terrain")) {
						Die(false);
						Remove();
					} else {
						myTransform.position = hitInfo.point;
                        Quaternion quat = Quaternion.FromToRotation(transform.up, hitInfo.normal) * myTransform.rotation;
                        quat.eulerAngles = new Vector3(quat.eulerAngles.x, quat.eulerAngles.y, quat.eulerAngles.z);
                        // Position snaps to the hit point, while the rotation moves only 10 ×
                        // deltaTime of the way toward the surface normal.
                        myTransform.rotation = Quaternion.Lerp(myTransform.rotation, quat, Time.deltaTime * 10);
						
						shouldEnable = true;
					}
				} else {
					Die(false);
					Remove();
				}
			} else {
				Die(false);
				Remove();
			}
		} else {
			shouldEnable = true;
		}
		
		//Always start attached to Terrain or Water
        SetGroundedModelPos();
		// The first removal check comes after the same delay as the interval: 5 s, or 2 s for
		// attackers.
		int timeCheck = 5;
		if(canAttack) {
			timeCheck = 2;
		}
		
		CheckForBossDisabling();
		InvokeRepeating("CheckForRemoval", timeCheck, timeCheck);
		Invoke("RegisterForVolumeEvents", 0.2f);
		// In the idle state this makes the rigidbody kinematic, hides the bar just shown, freezes
		// all motion and may disable the box collider until a provoke.
		EnableComponents(false);
		
		if (shouldEnable) {
			SetupIdleMovement();
		}
	}

	/// <summary>
	/// Lets a boss component check whether it counts as already killed.
	/// </summary>
	void CheckForBossDisabling() {
		if (GetComponent<EnemyBoss>()) {
			GetComponent<EnemyBoss>().CheckIfKilled();
		} else if (GetComponent<EnemyClanBoss>()) {
			GetComponent<EnemyClanBoss>().CheckIfKilled();
		}
	}

	void RegisterForVolumeEvents() {
        GameController.SharedController().soundManager.AdjustVolume += HandleAdjustVolume;
    }

    void UnRegisterForVolumeEvents() {
        GameController.SharedController().soundManager.AdjustVolume -= HandleAdjustVolume;
    }	
	
    /// <summary>
    /// Applies the sound manager's volume to both audio sources when they exist.
    /// </summary>
    void HandleAdjustVolume (float volume) {
		if (deathSource) {
			deathSource.volume = volume;
		}
		
		if (attackSource) {
			attackSource.volume = volume;
		}
    }
	
	/// <summary>
	/// Acts only when running or attacking. It cancels the damage timer, idles the enemy and
	/// releases the player's look.
	/// </summary>
	public void BecomeSafe() {
		if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyAttacking) {
			isSafe = true;
			state = Constants.EnemyState.kEnemyIdle;
			CancelInvoke("DecreasePlayerHealth");
			PlayIdleAnimation();
			StopLooking();
		}
	}
	
	/// <summary>
	/// Ignored once dead, and returns true only for the hit that takes health to zero or below. The
	/// truncated percentage picks the bar colour: 8 of 80 gives 10, which is red, and 24 gives 30,
	/// which is yellow. Only Init turns the bar green again.
	/// </summary>
	public bool ApplyDamage(int playerDamage) {
		bool diedOfDamage = false;
		
		if (state != Constants.EnemyState.kEnemyDead) {
			//Apply Damage
			health -= playerDamage;
			energyBar.SetValueCurrent(health);
			
            float percentage = ((float)health / (float)maxHealth) * 100f;
            int percentageInt = (int)percentage;
			
			if (health <= 0) {
				UpdateStats();
				Die(true);
				diedOfDamage = true;
            }
            
			if(percentageInt <= 10) {
				FilledRendererUGUI filled = energyBar.gameObject.GetComponent<FilledRendererUGUI>();
				if(filled.spriteBarColor != Color.red){
					filled.spriteBarColor = Color.red;
				}
			} else if(percentageInt <= 30) {
				FilledRendererUGUI filled = energyBar.gameObject.GetComponent<FilledRendererUGUI>();
				if(filled.spriteBarColor != Color.yellow){
					filled.spriteBarColor = Color.yellow;
				}
			}
		}
		
		return diedOfDamage;
	}
	
	/// <summary>
	/// Fails and returns false unless the enemy is dead. Only non-collider-trigger enemies are
	/// reported to ReduceEnemies.
	/// </summary>
	public bool Remove() {
		if (state == Constants.EnemyState.kEnemyDead) {
			if (!isColliderTriggerEnemy) {
				GameController.SharedController().ReduceEnemies(gameObject.GetComponent<Enemy>());
			}
			
			gameObject.SetActive(false);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Only idle enemies qualify. Collider-trigger ones also need
	/// canColliderTriggerEnemyBeAttacked.
	/// </summary>
	public bool CanProvoke() {
		if (state == Constants.EnemyState.kEnemyIdle) {
			if(!isColliderTriggerEnemy) {
				return true;
			} else if(isColliderTriggerEnemy) {
				if(canColliderTriggerEnemyBeAttacked) {
					return true;
				} else if(!canColliderTriggerEnemyBeAttacked) {
					return false;
				}
			}
		}
		
		return false;
	}
	
	public bool IsIdle() {
		if (state == Constants.EnemyState.kEnemyIdle) {
			return true;
		}
		
		return false;
	}
	
	public bool IsFree() {
		if (state == Constants.EnemyState.kEnemyFree) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Freezes the body the first time it is called; Reset is the only place that clears
	/// shouldStop.
	/// </summary>
	public void Stop() {
		if (shouldStop == false) {
			shouldStop = true;
			myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
	}
	
	/// <summary>
	/// Does nothing outside the idle, free and forced-direction states. When idle and isExternal is
	/// set, it also resumes or pauses idle wandering.
	/// </summary>
	public void EnableComponents(bool enable, bool isExternal = false) {
		if(state == Constants.EnemyState.kEnemyIdle || state == Constants.EnemyState.kEnemyFree || state == Constants.EnemyState.kEnemeyChangingForcedDirection) {
			if(!isColliderTriggerEnemy && !canColliderTriggerEnemyBeAttacked) {
				GetComponent<BoxCollider>().enabled = enable;
			}
			
			myRigidbody.isKinematic = !enable;
			energyBar.gameObject.SetActive(enable);
			
			if (!enable) {
				myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
			}
			
			if (state == Constants.EnemyState.kEnemyIdle && isExternal) {
				if (enable) {
					ContinueIdleMovement();
				} else {
					StopIdleMovement(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the length of the current animator state on layer 0, read right after the trigger is
	/// set.
	/// </summary>
	public float PlayAttackAnim() {
		myAnimator.SetTrigger("Attack");
		return GetAttackAnimLength();
	}
	
	public float GetAttackAnimLength() {
		return myAnimator.GetCurrentAnimatorStateInfo(0).length;
	}
	
	public void PlayIdleAnim() {
		PlayIdleAnimation();
	}
	
	public bool IsSafe{
		get {
			return isSafe;
		}
		
		set {
			isSafe = value;
		}
	}
	
	public Constants.EnemyType Type{
		get {
			return type;
		}
	}
	
	public Constants.EnemyState State {
		get {
			return state;
		}
	}
	
	/// <summary>
	/// Uses the first child renderer cached in Reset, so Reset must have run first.
	/// </summary>
	public bool IsVisible {
		get {
			return enemyRenderer.isVisible;
		}
	}
	
	public bool IsHealthZero {
		get {
			if(health <= 0) {
				return true;
			}
			
			return false;
		}
	}
}
