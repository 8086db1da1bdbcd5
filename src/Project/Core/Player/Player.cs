/*
 * Drives the player character: it turns joystick input into motion, picks animations and sounds
 * through a small state machine, provokes nearby enemies and deals attack damage. Start scales
 * size and damage by level and caches animation names by index. Update handles turning, enemy
 * checks, facing and slope tilt, while FixedUpdate sets Rigidbody velocity. All state changes go
 * through SetStateAndAnim, so its rules decide which transitions happen. Move does nothing until
 * CameraRotationComplete has been called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using PlayerState = Constants.PlayerState;

namespace IXTADOR
{
	public class Player : MonoBehaviour
	{
		/// <summary>
		/// Radius of the sphere, around the collider centre, within which enemies are provoked each
		/// frame.
		/// </summary>
		public float sphereRadius;
		public GameObject model;
		/// <summary>
		/// Used by both the provoke check and the attack hit check.
		/// </summary>
		public LayerMask enemyLayer;
		public AudioClip[] startingClip;
		public AudioClip[] attackingClip;
		public AudioClip runningClip;
		public AudioClip deathClip;

		private Transform myTransform;
		private Rigidbody myRigidBody;
		private PlayerState state = PlayerState.kPlayerIdle;
		/// <summary>
		/// Animation state names in the order the Animation component enumerates them; the code
		/// relies on at least eight entries, with 0 idle, 1 walk, 2 run, 3 and 4 attacks, 5 damage,
		/// 6 death and 7 water movement.
		/// </summary>
		private List<string> animations = new List<string>();
		private Vector2 movingVec = Vector2.zero;
		private bool isCameraRotationComplete = false;
		private bool isOnWater = false;
		private float myScale; 
		private int damageValue;
		private Enemy rotationTargetEnemy;
		private AudioSource attackSource;
		private AudioSource runningSource;
		private Collider myCollider;
		public float runAnimSpeed = 1.0f;
		public float walkAnimSpeed = 1.0f;

		void Start ()
		{
			myTransform = transform;
			myRigidBody = GetComponent<Rigidbody>();
			state = PlayerState.kPlayerIdle;
			animations = new List<string>();
			// Must fill the list before the speed lines below index into it.
			GetAllAnimations();
			model.GetComponent<Animation>()[animations[2]].speed = runAnimSpeed;
			model.GetComponent<Animation>()[animations[1]].speed = walkAnimSpeed;
			movingVec = Vector2.zero;
			isCameraRotationComplete = false;

			SetupAudioSources();
			rotationTargetEnemy = null;
			int level = Controller.GetLevel();
			// Grows 5% per level above 1 and is capped at 1.3, so level 5 gives 1.2 and level 10
			// gives 1.45, cut to 1.3.
			myScale = 1 + (level - 1) * 0.05f;
			if(myScale > 1.3f)
			{
				myScale = 1.3f;
			}
			myTransform.localScale = Vector3.one * myScale;
			// Level 10 gives 140; level 19 would give 203 and is capped at 200.
			damageValue = 70 + 7 * level;
			if(damageValue > 200)
			{
				damageValue = 200;
			}
			myCollider = GetComponent<Collider>();
		}

		void OnDestroy()
		{
		}

		void Update()
		{
			if(state == PlayerState.kPlayerRunning || state == PlayerState.kPlayerWalking)
			{
				// Turning happens only while moving; the turn rate is the scaled x input times 2
				// per second.
				myTransform.Rotate(0, movingVec.x * Time.deltaTime * 2.0f, 0);
			}
			CheckForEnemies();
			Look();
			RotateOnSlope();
		}

		void FixedUpdate()
		{
			DoPhysics();
		}

		void OnCollisionEnter(Collision other)
		{
			if(other.gameObject.CompareTag("Terrain") || other.gameObject.CompareTag("Water"))
			{
				// Touching terrain or water ends a downward jump and returns the player to idle.
				if(state == PlayerState.kPlayerJumpingDown)
				{
					state = PlayerState.kPlayerIdle;
				}
				if(other.gameObject.CompareTag("Water"))
				{
					isOnWater = true;
					// Switches to the water animation directly, because Walk and Run won't replay
					// an animation when the state is unchanged.
					if(state == PlayerState.kPlayerWalking || state == PlayerState.kPlayerRunning)
					{
						PlayAnimation(7);
					}
				}
			}
		}

		void OnCollisionExit(Collision other)
		{
			if(other.gameObject.CompareTag("Water"))
			{
				isOnWater = false;
				// Leaving water restores the land animation for the current movement state.
				if(state == PlayerState.kPlayerWalking)
				{
					PlayAnimation(1);
				}
				else if(state == PlayerState.kPlayerRunning)
				{
					PlayAnimation(2);
				}
			}
		}

		void SetupAudioSources()
		{
			attackSource = GetAudioSource(attackingClip[0], 1f);
			runningSource = GetAudioSource(runningClip, 0.4f, true);
		}

		public IEnumerator PlayStartingSound()
		{
			yield return new WaitForSeconds(0.5f);
			AudioSource source = GetAudioSource(startingClip[Controller.GetStartClipIndex()], 0.5f);
			source.Play();
			Destroy(source, source.clip.length);

		}

		AudioSource GetAudioSource(AudioClip clip, float volume, bool loop = false)
		{
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.playOnAwake = false;
			source.loop = loop;
			source.rolloffMode = AudioRolloffMode.Linear;
			source.volume = volume;
			return source;
		}


		void Walk()
		{
			
			PlayRunningSound();
			if(isOnWater)
			{
				SetStateAndAnim(PlayerState.kPlayerWalking, 7);
			}
			else
			{
				SetStateAndAnim(PlayerState.kPlayerWalking, 1);
			}
		}

		void Run()
		{
			PlayRunningSound();
			if(isOnWater)
			{
				SetStateAndAnim(PlayerState.kPlayerRunning, 7);
			}
			else
			{
				SetStateAndAnim(PlayerState.kPlayerRunning, 2);
			}
		}

		/// <summary>
		/// Returns the new animation's clip length, or -1 if the change was refused. A change is
		/// refused when the state is the same, or when the player is jumping, attacking or dead.
		/// isForcing overrides every case except dead, so death is final.
		/// </summary>
		float SetStateAndAnim(PlayerState newState, int animNumber, bool isForcing = false)
		{
			if((state != newState && state != PlayerState.kPlayerJumpingUp && state != PlayerState.kPlayerJumpingDown && state != PlayerState.kPlayerAttacking && state != PlayerState.kPlayerDead) || 
				(isForcing && state != PlayerState.kPlayerDead))
			{
				state = newState;
				return PlayAnimation(animNumber);
			}
			return -1f;
		}

		void DoPhysics()
		{
			if(state == PlayerState.kPlayerWalking || state == PlayerState.kPlayerRunning)
			{
				Vector3 forward = transform.TransformDirection(Vector3.forward);
				// Vertical velocity is kept so gravity and jumps still work while the forward
				// speed is set directly.
				Vector3 targetVelocity = forward * movingVec.y;
				targetVelocity.y = myRigidBody.velocity.y;
				myRigidBody.velocity = targetVelocity;

			}
			else if(state == PlayerState.kPlayerJumpingUp)
			{
				// Inside FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 s this adds 600
				// up, and 1000 down for the branch below, per step.
				myRigidBody.AddForce(Vector3.up * Time.deltaTime * 30000);
			}
			if(state == PlayerState.kPlayerJumpingDown)
			{
				myRigidBody.AddForce(Vector3.down * Time.deltaTime * 50000);
			}
		}

		void GetAllAnimations()
		{
			foreach(AnimationState aState in model.GetComponent<Animation>())
			{
				animations.Add(aState.name);
			}
		}

		/// <summary>
		/// Runs after the delay and skips players who died meanwhile; Attack uses it with isForcing
		/// true to leave the otherwise locked attacking state.
		/// </summary>
		IEnumerator GoToIdle(float delay, bool isForcing = false)
		{
			yield return new WaitForSeconds(delay);
			if(state != PlayerState.kPlayerDead)
			{
				BecomeIdle (isForcing);
			}
		}

		IEnumerator GoToIdleForced(float delay)
		{
			yield return new WaitForSeconds(delay);
			if(state != PlayerState.kPlayerDead)
			{
				BecomeIdle(true);
			}
		}

		/// <summary>
		/// Cross-fades to the named state and returns the clip's raw length, not adjusted for the
		/// speeds set in Start.
		/// </summary>
		float PlayAnimation(int index)
		{
			model.GetComponent<Animation>().CrossFade(animations[index]);
			return model.GetComponent<Animation>().GetClip(animations[index]).length;
		}

		void CheckForEnemies()
		{
			if(state != PlayerState.kPlayerDead)
			{
				Collider[] colliders = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, sphereRadius, enemyLayer.value);
				for(int i = 0; i < colliders.Length; i++)
				{
					if(colliders[i].gameObject.GetComponent<Enemy>())
					{
						Enemy enemy = colliders[i].gameObject.GetComponent<Enemy>();
						// Any enemy without the mate extra is marked unsafe on every frame it is
						// in range, and is provoked when it allows it.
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

		void RotateOnSlope()
		{
			RaycastHit hit;
			Ray ray = new Ray(myCollider.bounds.center, Vector3.down);
			// The ray reaches twice the half-height, which is the collider's full height below its
			// centre; if it hits nothing, the rotation stays unchanged.
			if (Physics.Raycast (ray, out hit, myCollider.bounds.extents.y * 2)) 
			{
				if(hit.transform.tag.Equals("Terrain"))
				{
					Quaternion targetRot = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;
					// Keeps the current roll so only pitch and yaw follow the ground normal; the
					// Lerp below eases the tilt at about twice the frame time each frame.
					targetRot.eulerAngles = new Vector3(targetRot.eulerAngles.x, targetRot.eulerAngles.y, myTransform.eulerAngles.z);
					myTransform.rotation = Quaternion.Lerp(myTransform.rotation, targetRot, Time.deltaTime * 2);
				}
				else
				{
					// Any non-terrain surface resets pitch and roll to zero and keeps the yaw.
					myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
				}
			}
		}

		void Look()
		{
			// The player faces the target only while standing, taking damage or attacking; during
			// movement, input controls the facing.
			if(state == PlayerState.kPlayerIdle || state == PlayerState.kPlayerTakingDamage || state == PlayerState.kPlayerAttacking)
			{
				if(rotationTargetEnemy != null)
				{
					Quaternion lookRotation = Quaternion.LookRotation(rotationTargetEnemy.transform.position - myTransform.position);
					// Keeps only the yaw of the look direction, so the player turns flat toward
					// the enemy.
					lookRotation.eulerAngles = new Vector3(myTransform.eulerAngles.x, lookRotation.eulerAngles.y, myTransform.eulerAngles.z);
					myTransform.rotation = Quaternion.Slerp(myTransform.rotation, lookRotation, Time.deltaTime * 5);
				}
			}
		}

		void PlayRunningSound()
		{
			if(!runningSource.isPlaying)
			{
				runningSource.Play();
			}
		}

		void StopRunningSound()
		{
			if(runningSource.isPlaying)
			{
				runningSource.Stop();
			}
		}

		/// <summary>
		/// Hands the single look target to whichever enemy asks first; it returns true only when no
		/// target was held, so a repeat call by the current holder returns false.
		/// </summary>
		public bool MakeLookAt(Enemy enemy)
		{
			if(rotationTargetEnemy == null)
			{
				rotationTargetEnemy = enemy;
				return true;
			}
			else if(rotationTargetEnemy != enemy)
			{
				return false;
			}
			return false;
		}

		public void StopLookAt(Enemy enemy)
		{
			// Only the enemy that holds the target can clear it.
			if(rotationTargetEnemy != null && rotationTargetEnemy == enemy)
			{
				rotationTargetEnemy = null;
			}
		}

		public PlayerState State
		{
			get
			{
				return state;
			}
		}

		public void Move(Vector2 movingVal, PlayerState currentState)
		{
			if(isCameraRotationComplete)
			{
				// Input is scaled by game speed and player scale, so input (1, 1) at speed 10 and
				// scale 1.2 becomes x 0.24 and y 0.36; y is the forward velocity used in
				// DoPhysics.
				movingVec = movingVal;
				movingVec.x *= Controller.GetSpeed() * myScale * 0.02f;
				movingVec.y *= Controller.GetSpeed() * myScale * 0.03f;
				if(currentState == PlayerState.kPlayerWalking)
				{
					Walk();
				}
				else if(currentState == PlayerState.kPlayerRunning)
				{
					Run();
				}
				else if(currentState != PlayerState.kPlayerDead)
				{
					BecomeIdle();
				}
			}
		}

		public void BecomeIdle(bool isForcing = false)
		{
			SetStateAndAnim(PlayerState.kPlayerIdle, 0, isForcing);
			StopRunningSound();
		}

		public void Attack()
		{
			// Reads the current attack type before advancing it, so type 1 plays animation 3 and
			// any other type plays 4.
			int currentAttack = Controller.GetPlayerAttackType();
			Controller.SetPlayerAttackType();
			int attackAnim = 4;
			if(currentAttack == 1)
			{
				attackAnim = 3;
			}
			float animLength = SetStateAndAnim(PlayerState.kPlayerAttacking, attackAnim);
			// A refused attack (for example while jumping, already attacking or dead) returns -1
			// and does nothing else.
			if(animLength >= 0)
			{
				StopRunningSound();
				myRigidBody.velocity = myRigidBody.velocity / 2;
				// Forced idle after 83% of the clip, so a 1.2 s attack unlocks after about 1.0 s;
				// without it the attacking state would block all later moves.
				StartCoroutine(GoToIdle(animLength * 0.83f, true));
				bool hitSomething = false;
				// Every non-dead enemy within 3 units takes the full damage value, and the hit
				// sound plays only if at least one was struck.
				Collider[] colliders = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, 3f, enemyLayer.value);
				for(int i = 0; i < colliders.Length; i++)
				{
					if(colliders[i].gameObject.GetComponent<Enemy>())
					{
						Enemy enemy = colliders[i].gameObject.GetComponent<Enemy>();
						if(enemy.State != Constants.EnemyState.kEnemyDead)
						{
							enemy.ApplyDamage(damageValue);
							hitSomething = true;
						}
					}
				}
				if(hitSomething)
				{
					attackSource.clip = attackingClip[Controller.GetAttackClipIndex()];
					attackSource.Play();
				}
			}
		}

		public void Die()
		{
			// Forced so death wins over any state; after this, SetStateAndAnim refuses every
			// change.
			SetStateAndAnim(PlayerState.kPlayerDead, 6, true);
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			StopRunningSound();
			AudioSource source = GetAudioSource(deathClip, 1, false);
			source.Play();
			// The temporary death source removes itself once its clip finishes.
			Destroy(source, source.clip.length);

			// Cancelling first leaves at most one pending call if Die runs more than once.
			CancelInvoke("SendBackFamilyMembers");
			Invoke("SendBackFamilyMembers", 1f);
		}

		/// <summary>
		/// Returns the scaled turning value set by Move, not the raw joystick input.
		/// </summary>
		public float GetXJoystickValue()
		{
			return movingVec.x;
		}

		public bool CanTakeDamage()
		{
			if(state == PlayerState.kPlayerDead)
			{
				return false;
			}
			return true;
		}

		public void TakeDamage()
		{
			// Damage reactions start only from idle; in other states the hit is still allowed but
			// shows no animation.
			if(state == PlayerState.kPlayerIdle)
			{
				float animLength = SetStateAndAnim(PlayerState.kPlayerTakingDamage, 5, true);
				StopRunningSound();
				// Started and stopped by name so that repeated hits restart the timer, keeping the
				// player in the damage state until 0.05 s after the last hit's clip.
				StopCoroutine("GoToIdleForced");
				StartCoroutine("GoToIdleForced", animLength + 0.05f);
			}
		}

		/// <summary>
		/// Enables Move input and starts enemy generation.
		/// </summary>
		public void CameraRotationComplete()
		{
			isCameraRotationComplete = true;
			GameController.SharedController().CallEnemyGenerator();
		}

		public float Speed
		{
			get
			{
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
	}
}
