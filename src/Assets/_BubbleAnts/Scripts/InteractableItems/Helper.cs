/*
 * Drives worker, queen and soldier helpers. In Start each one uses saved progress to decide
 * whether to stay hidden, wait to be collected, follow the player or sit at home. FixedUpdate
 * moves it by setting Rigidbody velocity along its forward axis, while Update steers that axis.
 * State changes come from player collisions (unlocking), trigger zones around the player and home,
 * path point events, and public calls such as FollowPlayer, Help and StartMoveTowardsHome.
 * Soldiers can also chase an assigned enemy, stop within range and damage it on every physics step
 * until it dies.
 */
using UnityEngine;


public enum HelperType
{
	kWorker,
	kQueen,
	kSoldier,
	kNone
}

/// <summary>
/// kRunning is set only by Help for a soldier chasing an enemy; kServingQueen is set only in Start,
/// for workers whose whole category is unlocked.
/// </summary>
public enum HelperState
{
	kIdle,
	kRunning,
	kFollowingPlayer,
	kGoingToHome,
	kAttacking,
    kServingQueen
}

public class Helper : MonoBehaviour 
{
	public HelperType type;
	public GameObject model;
	public int workerCategory;
	public int workerNum;
	public GameObject graphicPrefab;
	public Sprite icon;
	public KTPath path;
	public Transform homeTransform;
	public Transform workPointTransform;

	private Animator myAnimator;
	private HelperState state;
	private Rigidbody myRigidbody;
	private Transform myTransform;
	private Collider myCollider;
	private bl_MiniMapItem mapItem;
	private KTPlayer player;

	/// <summary>
	/// FixedUpdate drives a following helper only while this is true; the follow trigger around the
	/// player clears it and leaving that trigger sets it again.
	/// </summary>
	private bool moveWithPlayer;
	private bool isQueenPresent;
	private bool isSoliderUnlocked;
	private bool isHelping;
	public int speed = 300;
	/// <summary>
	/// Distance from the target enemy along the chase offset; Help always stores it as
	/// non-negative.
	/// </summary>
	private float posChangeVal;
	/// <summary>
	/// Only x and y are read; the chase offset uses z fixed at 1.
	/// </summary>
	private Vector3 targetEnemyDirection; 
	/// <summary>
	/// Update turns toward this point while going home or while a locked soldier patrols; it is set
	/// from path events, the path's first point or the home position.
	/// </summary>
	private Vector3 targetPoint; 

	
	private Transform targetEnemyTransform;
	
	/// <summary>
	/// Components are cached before Start uses them, and the path subscription lets path events
	/// redirect this helper; OnDestroy removes it again.
	/// </summary>
	void Awake ()
	{
		SetupItems ();

		if (path)
			path.OnChangeTargetPoint += OnPointChanged; 
	}
	
	void OnDestroy () 
	{
		if (path)
			path.OnChangeTargetPoint -= OnPointChanged;
	}
	
	void Start () 
	{
		if (type == HelperType.kWorker)
		{
			//Is tutorial mode
			if (Controller.GetMessageType () == KTMessageType.kNone)
			{
				gameObject.SetActive (false);
				return;
			}


			bool workerUnlocked = Controller.IsWorkerUnlocked (workerNum, workerCategory);
			int currentWorkerCategory = Controller.GetCurrentWorkerCategory();
			isQueenPresent = Controller.IsQueenUnlocked ();

			// A worker whose whole category is unlocked waits at home. Without the queen it is
			// frozen there; with her it moves to its work point and wanders. An unlocked worker
			// from an incomplete category follows the player instead.
			if (workerUnlocked && Controller.AreAllWorkersUnlocked (workerCategory))
			{
				state = HelperState.kServingQueen;
				myTransform.position = homeTransform.position;
				myTransform.localEulerAngles = homeTransform.localEulerAngles;

				if (!isQueenPresent)
				{
					myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				else
				{
					WorkForQueen ();
				}
			}
			else if (workerUnlocked)
			{
				myAnimator.SetTrigger ("Run");
				FollowPlayer (GameController.SharedController ().player);
				moveWithPlayer = true;
			}
			else if (currentWorkerCategory == workerCategory)
			{
				// Locked workers of the current category wait to be collected; locked workers of
				// other categories stay hidden.
				Show ();
			}
			else
			{
				gameObject.SetActive (false);
			}	
		}
		else if (type == HelperType.kQueen)
		{
			bool isQueenUnlocked = Controller.IsQueenUnlocked ();
			gameObject.SetActive (isQueenUnlocked);

			if (isQueenUnlocked)
			{
				CreateMiniMapItem ();
				bool hasQueenMoved = Controller.HasQueenMoved ();

				// A queen that has already moved is placed at home and frozen, and a saved
				// kQueenFollow message is advanced to kQueenFood1.
				if (hasQueenMoved)
				{
					//When game is restarted. due to a bug make queen appear at the cave
					if (Controller.GetMessageType () == KTMessageType.kQueenFollow)
					{
						Controller.SetMessageType (KTMessageType.kQueenFood1, false);
						GameController.SharedController ().ShowInstructions ();
					}

					myTransform.position = homeTransform.position;
					myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
			}
		}
		else if (type == HelperType.kSoldier)
		{
			KTMessageType soliderUnlockMessageType = KTMessageType.kSoliders1;
			KTMessageType messageType = Controller.GetMessageType ();

			if (workerCategory == 2)
				soliderUnlockMessageType = KTMessageType.kSoliders2;

			// This comparison relies on the order of KTMessageType: soldiers stay hidden until
			// progress reaches their category's unlock message, and during the queen greeting and
			// follow messages. Category 2 waits for kSoliders2; any other category waits for
			// kSoliders1.
			if (messageType < soliderUnlockMessageType
				   || messageType == KTMessageType.kQueenHi
			       || messageType == KTMessageType.kQueenFollow)
			{
				gameObject.SetActive (false);
				return;
			}

			bool soliderUnlocked = Controller.IsSoliderUnlocked (workerNum, workerCategory);
			isSoliderUnlocked = soliderUnlocked;
			int currentSoliderCategory = Controller.GetCurrentSoliderCategory();
			
			// The state is set to following first because BecomeIdle skips an already idle helper
			// and the default state is kIdle. This way the soldier really gets the idle animation
			// and freeze before it is dropped behind the player.
			if (soliderUnlocked)
			{
				state = HelperState.kFollowingPlayer;
				BecomeIdle ();
				PlaceAtBack (5.0f, GameController.SharedController ().player.transform.position.y + 5.0f);
				myTransform.localEulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
			}
			else if (currentSoliderCategory == workerCategory)
			{
				Show ();
			}
			else
			{
				gameObject.SetActive (false);
			}
		}

	}
	
	/// <summary>
	/// Rotation only: followers face the player, while helpers going home and locked patrolling
	/// soldiers face targetPoint and tilt with the terrain.
	/// </summary>
	void Update () 
	{
		if (state == HelperState.kFollowingPlayer && player != null && type != HelperType.kQueen)
		{
			myTransform.LookAt (player.transform.position);
		}

		if (state == HelperState.kGoingToHome || (state == HelperState.kIdle && type == HelperType.kSoldier && !isSoliderUnlocked))
		{
			myTransform.LookAt (targetPoint);
			RotateOnSlope ();
		}
	}
	
	/// <summary>
	/// Vertical velocity is kept so gravity still acts. Speed is scaled by the physics step: speed
	/// 300 at a 0.02 s step gives 6 units per second.
	/// </summary>
	void FixedUpdate () 
	{
		if ((state == HelperState.kFollowingPlayer && player != null && moveWithPlayer)|| 
			state == HelperState.kGoingToHome || 
			(state == HelperState.kFollowingPlayer && type == HelperType.kSoldier) ||
			(state == HelperState.kIdle && type == HelperType.kSoldier && !isSoliderUnlocked)) 
		{
			Vector3 moveAmount = myTransform.forward * speed * Time.deltaTime; 
			moveAmount.y = myRigidbody.velocity.y; 
			myRigidbody.velocity = moveAmount;
		}

		if (type == HelperType.kSoldier)
		{
			if (state == HelperState.kRunning)
			{
				Vector3 moveAmount = Vector3.zero;
				// The chase point lies posChangeVal along the enemy's rotated direction (x, y, 1).
				// For example, x 0.5, y 0 and posChangeVal 2 give the enemy's offset (1, 0, 2),
				// rotated with the enemy.
				Vector3 myNewPos = targetEnemyTransform.position + targetEnemyTransform.TransformDirection (new Vector3 (targetEnemyDirection.x, targetEnemyDirection.y, 1.0f)) * posChangeVal;
				
				float attackRange = 5.0f;
				float distance = Vector3.Distance (myNewPos, myTransform.position);
				
				// Within 5 units the soldier stops, halts the enemy and switches to attacking.
				// Between 5 and 10 units it runs at three quarters speed, and farther away at full
				// speed, turning smoothly toward the point on the horizontal plane.
				if (distance < attackRange)
				{
					myRigidbody.velocity = Vector3.zero;
					myTransform.LookAt (targetEnemyTransform);
					targetEnemyTransform.GetComponent<Enemy> ().Stop ();
					myAnimator.SetTrigger ("Attack");

					state = HelperState.kAttacking;
				}
				else
				{
					Vector3 moveNormalForward = Vector3.Normalize (myNewPos - myTransform.position); 
					moveNormalForward.y = 0.0f;
					myTransform.forward = Vector3.Slerp (myTransform.forward, moveNormalForward, Time.fixedDeltaTime * 5.0f);
				
					if (distance < 10.0f)
					{
						moveAmount = myTransform.forward * speed * 0.75f * Time.fixedDeltaTime; 
					}
					else
					{
						moveAmount = myTransform.forward * speed * Time.fixedDeltaTime; 
					}

					moveAmount.y = myRigidbody.velocity.y; 
					myRigidbody.velocity = moveAmount; 
				}
			}
			else if (state == HelperState.kAttacking)
			{
				myRigidbody.velocity = Vector3.zero;

				//It may be possible that enemy is dead as soon as solider reaches it. Hence an extra check
				if (targetEnemyTransform.gameObject.activeSelf && targetEnemyTransform.GetComponent<Enemy> ().State != Constants.EnemyState.kEnemyDead)
				{
					// Damage is 5% of the player's damage, truncated to an int and applied on
					// every physics step. A damage value of 100 gives 5 per step; any value under
					// 20 gives 0.
					bool killed = targetEnemyTransform.GetComponent<Enemy> ().ApplyDamage ((int)(GameController.SharedController ().player.DamageValue * 0.05f));
					
					// After a kill, as in the branch for a missing or dead target, the soldier
					// rejoins the player if the player can be followed, or otherwise idles.
					if (killed)
					{
						if (GameController.SharedController ().player.CanBeFollowed)
						{
							FollowPlayer (GameController.SharedController ().player, true);
						}
						else
						{
							BecomeIdle ();
						}
					}
				}
				else
				{
					if (GameController.SharedController ().player.CanBeFollowed)
					{
						FollowPlayer (GameController.SharedController ().player, true);
					}
					else
					{
						BecomeIdle ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Touching the player unlocks an idle, locked worker or soldier: it is stopped, frozen and
	/// loses its minimap marker, and the returned levelUp chooses the category-advance branch.
	/// Touching a queen that has not moved starts her trip home.
	/// </summary>
	void OnCollisionEnter (Collision other)
	{
		if (other.gameObject.CompareTag ("Player") && !Controller.IsWorkerUnlocked (workerNum, workerCategory) && state == HelperState.kIdle && type == HelperType.kWorker)
		{
			bool levelUp = Controller.UnlockWorker (workerNum, workerCategory);
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
			myAnimator.SetTrigger ("Idle");
			HideMiniMapItem ();
			GameController.SharedController ().soundManager.PlayWorkerSound ();

			// Completing a worker category raises the current category and sends that category
			// home. Category 1 then reveals the next workers; any other category brings in the
			// queen.
			if (levelUp)
			{
				Controller.SetCurrentWorkerCategory (workerCategory + 1);
				GameController.SharedController ().workersController.MoveWorkersToCave (workerCategory);

				if (workerCategory == 1)//Archers
				{
					//Show Clan 1 + Archer Instructions
					Controller.IncrementMessageType (KTMessageType.kNone);
					
					GameController.SharedController ().ShowTipText ("Your Colony is off to a good start!", 5.0f);
					GameController.SharedController ().ShowInstructions ();

					GameController.SharedController ().workersController.ActivateWorkers ();
				}
				else
				{
					Controller.SetMessageType (KTMessageType.kQueenHi, true);
					GameController.SharedController ().ShowTipText ("Your Queen has arrived!!", 5.0f);
					GameController.SharedController ().ShowInstructions ();

					GameController.SharedController ().workersController.ActivateQueen ();
					GameController.SharedController ().soundManager.PlayQueenArrivedSound ();
				}
			}
			else
			{
				// A worker collected before its category is complete follows the player.
				GameController.SharedController ().ShowTipText ("You found a worker Bee for your colony", 5.0f);
				FollowPlayer (other.gameObject.GetComponent<KTPlayer> ());
			}
		}
		else if (other.gameObject.CompareTag ("Player") && !Controller.IsSoliderUnlocked (workerNum, workerCategory) && state == HelperState.kIdle && type == HelperType.kSoldier)
		{
			bool levelUp = Controller.UnlockSolider (workerNum, workerCategory);
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
			myAnimator.SetTrigger ("Idle");
			HideMiniMapItem ();
			GameController.SharedController ().soundManager.PlaySoliderSound ();
			isSoliderUnlocked = true;
			// Completing a soldier category advances the message and the soldier category;
			// category 2 also activates the ant.
			if (levelUp)
			{
				Controller.IncrementMessageType (KTMessageType.kNone);
				Controller.SetCurrentSoliderCategory (workerCategory + 1);
				GameController.SharedController ().ShowInstructions ();

				if (workerCategory == 2)
					GameController.SharedController ().workersController.ActivateAnt ();
			}
			else
			{
				GameController.SharedController ().ShowTipText ("You found a Attack Bee for your Colony", 5.0f);
			}

			if (GameController.SharedController ().player.CanBeFollowed)
			{
				FollowPlayer (other.gameObject.GetComponent<KTPlayer> ());
			}
			else
			{
				BecomeIdle ();
			}
		}
		else if (other.gameObject.CompareTag ("Player") && type == HelperType.kQueen && !Controller.HasQueenMoved ())
		{
			GameController.SharedController ().workersController.StartQueenMovement ();
			Controller.SetMessageType (KTMessageType.kQueenFollow, true);
			GameController.SharedController ().ShowInstructions ();
		}
	}
	
	/// <summary>
	/// Inside the player's follow trigger a follower stops and freezes; OnTriggerStay repeats this
	/// on every physics step and OnTriggerExit starts it running again. Reaching the home trigger
	/// ends a move home.
	/// </summary>
	void OnTriggerEnter (Collider other)
	{
		if (other.transform.CompareTag ("WorkerFollowCollider") && state == HelperState.kFollowingPlayer && type != HelperType.kQueen)
		{
			moveWithPlayer = false;
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
			myAnimator.SetTrigger ("Idle");
		}
		else if (other.transform.CompareTag ("WorkerHome") && state == HelperState.kGoingToHome)
		{
			EndHomeMove ();
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.transform.CompareTag ("WorkerFollowCollider") && state == HelperState.kFollowingPlayer && type != HelperType.kQueen)
		{
			myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			moveWithPlayer = true;
			myAnimator.SetTrigger ("Run");
		}
	}
	
	void OnTriggerStay (Collider other)
	{
		if (other.transform.CompareTag ("WorkerFollowCollider") && state == HelperState.kFollowingPlayer && type != HelperType.kQueen)
		{
			moveWithPlayer = false;
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
			myAnimator.SetTrigger ("Idle");
		}
	}
	
	/// <summary>
	/// The event names its helper, so all others ignore it. The point (-1, -1, -1) means there is
	/// no further point: a soldier restarts from the path's first point only while idle, and other
	/// helpers head to their home position.
	/// </summary>
	private void OnPointChanged (Vector3 newPoint, Helper worker)
	{
		if (worker == this)
		{
			if (newPoint != Vector3.one *-1.0f)
			{
				targetPoint = newPoint;

			}
			else
			{
				if (type == HelperType.kSoldier)
				{
					if (state == HelperState.kIdle)
						targetPoint = path.GetFirstPoint ();
				}
				else
				{
					targetPoint = homeTransform.position;
				}
			}
		}
	}

	/// <summary>
	/// Arriving home idles and freezes the helper; for the queen it also sets the workers working
	/// for her and moves the message to kQueenFood1.
	/// </summary>
	private void EndHomeMove ()
	{
		state = HelperState.kIdle;
		myAnimator.SetTrigger ("Idle");
		myRigidbody.constraints = RigidbodyConstraints.FreezeAll;

		if (type == HelperType.kQueen)
		{	
			//This will start worker movements towards a food source
			GameController.SharedController ().workersController.MakeWorkersWorkForQueen ();
			Controller.SetMessageType (KTMessageType.kQueenFood1, true);
			GameController.SharedController ().ShowInstructions ();
		}
	}
	
	/// <summary>
	/// The minimap marker is built from graphicPrefab and icon; HideMiniMapItem destroys it when
	/// the helper is collected or starts following.
	/// </summary>
	private void CreateMiniMapItem ()
	{
		mapItem = gameObject.AddComponent <bl_MiniMapItem>();
		mapItem.GraphicPrefab = graphicPrefab;
		mapItem.Icon = icon;
		mapItem.Size = 15.0f;
		mapItem.OffScreen = false;
		mapItem.isInteractable = false;
		mapItem.BorderOffScreen = 0.01f;
		mapItem.OffScreenSize = 10.0f;
		mapItem.m_Effect = ItemEffect.None;
	}

	/// <summary>
	/// Only references that are still null are fetched, so repeated calls from the idle-movement
	/// methods just fill what is missing. The Animator comes from the model object, not from this
	/// one.
	/// </summary>
	private void SetupItems ()
	{
		if (myAnimator == null)
		{
			myAnimator = model.GetComponent<Animator> ();
		}
		
		if (myRigidbody == null)
		{
			myRigidbody = GetComponent<Rigidbody> ();
		}

		if (myTransform == null)
		{
			myTransform = transform;
		}

		if (myCollider == null)
		{
			myCollider = GetComponent<Collider> ();
		}
	}

	private void HideMiniMapItem ()
	{
		if (mapItem)
		{
			mapItem.DestroyItem (true);
			mapItem = null;
		}
	}

	/// <summary>
	/// This and the other idle-movement methods do nothing without a PhysicalIdleMovement
	/// component.
	/// </summary>
	private void SetupIdleMovement ()
	{
		PhysicalIdleMovement idleMovment = gameObject.GetComponent<PhysicalIdleMovement> ();
		
		if (idleMovment)
		{
			SetupItems ();
			myAnimator.SetTrigger ("Run");
			idleMovment.InitMovement (speed);
		}
	}

	private void StopIdleMovement (bool canResume)
	{
		PhysicalIdleMovement idleMovment = gameObject.GetComponent<PhysicalIdleMovement> ();
		if (idleMovment)
		{
			SetupItems ();
			myAnimator.SetTrigger ("Idle");
			idleMovment.StopMovement (canResume);
		}
	}

	private void ContinueIdleMovement ()
	{
		PhysicalIdleMovement idleMovment = gameObject.GetComponent<PhysicalIdleMovement> ();
		if (idleMovment)
		{
			SetupItems ();
			myAnimator.SetTrigger ("Run");
			idleMovment.ResumeMovement ();
		}
	}

	/// <summary>
	/// Casts down from the collider centre for twice its half height, against the Terrain layer
	/// only. On a Terrain-tagged hit the rotation eases toward the surface normal at twice the
	/// frame delta. On a hit with another tag it levels out, keeping only yaw. With no hit,
	/// rotation is unchanged.
	/// </summary>
	private void RotateOnSlope ()
	{
		RaycastHit hit;
		Ray ray = new Ray(myCollider.bounds.center, Vector3.down);
		if (Physics.Raycast (ray, out hit, myCollider.bounds.extents.y*2.0f, 1 << LayerMask.NameToLayer ("Terrain")))
		{
			if (hit.transform.tag.Equals ("Terrain"))
			{
				Quaternion targetRotation = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;
				targetRotation.eulerAngles = new Vector3(targetRotation.eulerAngles.x, targetRotation.eulerAngles.y, targetRotation.eulerAngles.z);
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, targetRotation, Time.deltaTime * 2.0f);
			}
			else
			{
				myTransform.localEulerAngles = new Vector3 (0.0f, myTransform.localEulerAngles.y, 0.0f);
			}
		}
	}

	/// <summary>
	/// Places the helper in a lateral slot behind the player, chosen by category and number, then
	/// drops it to the ground; if the ray misses, the helper does not move. Example: category 2,
	/// number 3, zPosDiff 5 gives player-local (2.5, 0, -5). Numbers outside 1 to 4 sit at x 0.
	/// </summary>
	private void PlaceAtBack (float zPosDiff, float yPos)
	{
		float xPosDiff = 0.0f;
		if (workerCategory == 1)
		{
			switch (workerNum)
			{
				case 1:
					xPosDiff = -0.3f;
					break;
				case 2:
					xPosDiff = -0.1f;
					break;
				case 3:
					xPosDiff = 0.1f;
					break;
				case 4:
					xPosDiff = 0.3f;
					break;
			}
		}
		else
		{
			switch (workerNum)
			{
				case 1:
					xPosDiff = -0.5f;
					break;
				case 2:
					xPosDiff = -0.7f;
					break;
				case 3:
					xPosDiff = 0.5f;
					break;
				case 4:
					xPosDiff = 0.7f;
					break;
			}
		}

		Vector3 placePos = GameController.SharedController ().player.transform.TransformPoint (new Vector3 (xPosDiff, 0.0f, -1.0f)*zPosDiff);
		placePos.y = yPos;

		RaycastHit hit;
		if (Physics.Raycast (placePos, Vector3.down, out hit))
		{
			myTransform.position = hit.point;
		}
	}

	/// <summary>
	/// Makes the helper an idle collectable with a minimap marker. Workers start wandering;
	/// soldiers start patrolling from the path's first point through the no-point signal.
	/// </summary>
	public void Show ()
	{
		state = HelperState.kIdle;
		gameObject.SetActive (true);
		CreateMiniMapItem ();
		if (type == HelperType.kWorker)
		{
			SetupIdleMovement ();
		}
		else if (type == HelperType.kSoldier)
		{
			OnPointChanged (Vector3.one*-1.0f, this);
			myAnimator.SetTrigger ("Run");
		}
	}

	public bool IsSoliderUnlocked ()
	{
		return isSoliderUnlocked;
	}

	/// <summary>
	/// Queens and locked soldiers ignore this call. A helper more than 20 units from the player
	/// that no camera renders is first moved behind the player. With isExternal the run animation
	/// restarts and only rotation stays frozen.
	/// </summary>
	public void FollowPlayer (KTPlayer player, bool isExternal = false)
	{
		if (type != HelperType.kQueen)
		{
			if (type == HelperType.kSoldier && !isSoliderUnlocked)
			{
				return;
			}
			
			this.player = player;
			state = HelperState.kFollowingPlayer;
			
			targetPoint = player.transform.position;
			
			float dist = Vector3.Distance (myTransform.position, GameController.SharedController ().player.transform.position);
			
			if (dist > 20.0f)
			{
				Renderer rend = GetComponentInChildren<Renderer> ();
				if (rend && !rend.isVisible)
				{
					//Place this soldier in it's original position
					PlaceAtBack (GameController.SharedController ().enemyGenerator.placementDifference, GameController.SharedController ().player.transform.position.y + 5.0f);
				}
			}
			
			if (isExternal)
			{
				myAnimator.SetTrigger ("Run");
				myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			}

			HideMiniMapItem ();
		}
	}

	public void UnFollowPlayer ()
	{
		if (type == HelperType.kSoldier && isSoliderUnlocked && state == HelperState.kFollowingPlayer)
		{
			BecomeIdle ();
		}
	}

	/// <summary>
	/// Idle workers, and workers serving a queen who is present, pause their wandering while unseen
	/// (with canResume true) and resume it in GotVisible.
	/// </summary>
	public void GotVisible ()
	{
		if (state == HelperState.kIdle || (state == HelperState.kServingQueen && isQueenPresent))
		{
			if (gameObject.activeSelf && type == HelperType.kWorker)
			{
				ContinueIdleMovement ();
			}
		}
	}
	
	public void GotInvisible ()
	{
		if (state == HelperState.kIdle || (state == HelperState.kServingQueen && isQueenPresent))
		{
			if (gameObject.activeSelf && type == HelperType.kWorker)
			{
				StopIdleMovement (true);
			}
		}
	}

	/// <summary>
	/// With a path, the helper heads to its first point and later points arrive through
	/// OnPointChanged. Without a path it heads home; a soldier's target stays unchanged, because
	/// its state is no longer idle.
	/// </summary>
	public void StartMoveTowardsHome ()
	{
		state = HelperState.kGoingToHome;
		myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		myAnimator.SetTrigger ("Run");

		if (path)
		{
			targetPoint = path.GetFirstPoint ();
		}
		else
		{
			OnPointChanged (Vector3.one*-1.0f, this);
		}
	}

	/// <summary>
	/// Only workers respond: each jumps to its work point with zero local rotation and starts
	/// wandering.
	/// </summary>
	public void WorkForQueen ()
	{
		if (type == HelperType.kWorker)
		{
			isQueenPresent = true;
			myTransform.position = workPointTransform.position;
			myTransform.localEulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
			myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			SetupIdleMovement ();
		}
	}

	public bool IsHelping
	{
		get{return isHelping;}
	}

	/// <summary>
	/// Has an effect only when isSoliderUnlocked is set, which only the soldier code paths do.
	/// </summary>
	public void BecomeIdle ()
	{
		if (state != HelperState.kIdle && isSoliderUnlocked)
		{
			state = HelperState.kIdle;
			myAnimator.SetTrigger ("Idle");
			myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
	}

	/// <summary>
	/// Sends an unlocked soldier that is idle or following after myTarget. It returns true only if
	/// the soldier was first teleported behind the player because it was more than 20 units away
	/// and unseen. In any other state nothing changes and false is returned. ReturnBack later
	/// clears isHelping and idles the soldier.
	/// </summary>
	public bool Help (float pChangeVal, Vector3 direction, Transform myTarget)
	{
		bool placed = false;
		if (isSoliderUnlocked)
		{
			if (state == HelperState.kIdle || state == HelperState.kFollowingPlayer)
			{
				myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
				pChangeVal = Mathf.Abs (pChangeVal);
				posChangeVal = pChangeVal;
				
				float dist = Vector3.Distance (myTransform.position, GameController.SharedController ().player.transform.position);
				
				if (dist > 20.0f)
				{
					Renderer rend = GetComponentInChildren<Renderer> ();
					if (rend && !rend.isVisible)
					{
						placed = true;
						//Place this soldier in it's original position
						PlaceAtBack (GameController.SharedController ().enemyGenerator.placementDifference, GameController.SharedController ().player.transform.position.y + 5.0f);
					}
				}
				
				targetEnemyDirection = direction;
				targetEnemyTransform = myTarget;

				myAnimator.SetTrigger ("Run");
				state = HelperState.kRunning;
				isHelping = true;
			}
		}
		return placed;
	}
	
	public void ReturnBack ()
	{
		if (isHelping)
		{
			isHelping = false;
			BecomeIdle ();
		}
	}

	/// <summary>
	/// Refills the queen's health bar, adds a fixed 400 to the currency, reports the same amount to
	/// the world display and plays the eat animation.
	/// </summary>
	public void FeedQueen ()
	{
		GameController.SharedController ().uiController.RefillQueenHealth ();
		GameController.SharedController ().soundManager.PlayQueenFedSound ();

		int amountRequired = 400;

		Controller.UpdateCurrency (amountRequired);
		
		//to show food sign on world 
		GameController.SharedController ().UpdateData (amountRequired, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
		GameController.SharedController ().ShowMessage ("Fed the Queen", 3.0f);
		myAnimator.SetTrigger ("Eat");
	}
}
