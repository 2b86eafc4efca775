/*
 * Runs the player car's driving, damage and crash behaviour, switching on GamePlay.state each
 * frame. Start copies the serialized settings into runtime fields, spawns the attached prefabs and
 * finds the animator and vfx children. In PlayingGame, Update then reads one input event, runs the
 * boost or brakes timer, eases the speed toward its target and hands it to CarController.
 * Collisions with traffic, opponents, collectibles, big donuts and tanks change hp or donuts, and
 * a hit that empties hp goes through OnDead and a CarCollisionReaction spin and lift. The siren is
 * a counter shared by the opponent appear and disappear notifications. IndicatorValues turns car
 * stats into 1–9 ratings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerCar : Store3DItem, IBigDonutCollisionEventReciver, ITankCollisionEventReciver
{
	/// <summary>
	/// Name of the animator integer parameter that SetAnimatorFlattenState writes.
	/// </summary>
	private const string AnimatorkeyFlatten = "Flatten";

	[SerializeField][Localized]
	private ObscuredString comment;

	public ObscuredBool isEditorOnly = false;
	public ObscuredBool canWinInQuiz = true;
		
	/// <summary>
	/// Starting health, copied to _hp in Start; it is also passed as the maximum to the hits vfx
	/// and as vitality to IndicatorValues.
	/// </summary>
	[SerializeField] private ObscuredInt hp = 1;
	[SerializeField] private ObscuredFloat invulnarabilityTimeAfterDamage = 10f;
	[SerializeField] private ObscuredFloat invulnarabilityTimeAfterDonutsCollect = 1f;

	/// <summary>
	/// Time constant of the speed filter in Update. Each frame closes deltaTime / speedFilterTime
	/// of the gap to the target speed.
	/// </summary>
	[SerializeField] private ObscuredFloat speedFilterTime = 0.1f;
	/// <summary>
	/// The three speeds are in km/h and are multiplied by 0.2777778 (1/3.6) wherever m/s is needed.
	/// </summary>
	[SerializeField] private ObscuredFloat speedInKmH = 40f;
	[SerializeField] private ObscuredFloat speedInKmHBoost = 60f;
	[SerializeField] private ObscuredFloat boostTime = 1f;
	[SerializeField] private ObscuredFloat speedInKmHBrakes = 20f;
	[SerializeField] private ObscuredFloat brakesTime = 1f;
	[SerializeField] private ObscuredFloat jitterOnBreaksFreq = 100f;
	[SerializeField] private ObscuredFloat jitterOnBreaksAmp = 0.2f;
	/// <summary>
	/// Passed to CarController.Init in Start and reported as agility by GetIndicatorValues.
	/// </summary>
	[SerializeField] private ObscuredFloat timeToLaneSwitch = 0.2f;
	[SerializeField] private ObscuredFloat firstDropProbability = 0f;
	[SerializeField] private ObscuredInt carClass = 1;
	public List<PrefabData> prefabData = new List<PrefabData>();
	[SerializeField] private Texture2D icon;

	private Animator _animator;
	private CarHitsVfx _hitsVfx;
	private CarDonutVfx _dountVfx;
	private CarSmokeVfx[] _carSmokeVfxs;
	/// <summary>
	/// Runtime health. It is clamped at 0, and IsDead is true once it reaches 0.
	/// </summary>
	private int _hp;
	/// <summary>
	/// Seconds of invulnerability left. It counts down only in PlayingGame and is set by
	/// SetInvulnarability.
	/// </summary>
	private float _invulnarabilityTimer;

	/// <summary>
	/// Filtered speed in m/s, eased toward the state's target speed in Update.
	/// </summary>
	private float _speed;

	private StateVertical _stateVertical = StateVertical.Normal;
	/// <summary>
	/// Seconds left in Boost or Brakes. Each new press restarts it, and it also scales the brake
	/// jitter.
	/// </summary>
	private float _timeForVerticalStateReset;
	private CarRenderer _carRenderer;
	private float _jitterOnBreaks;
	
	private CarController _carController;
	private GamePlay.State _lastGameState;
	private Transform _jitterNode;
	/// <summary>
	/// Window in which consecutive brake presses still count toward the penalty car. When it runs
	/// out, Update clears _sequentialBrakesCount.
	/// </summary>
	private float _brakesPenaltyTimeout;
	private int _sequentialBrakesCount;
	private Rigidbody _rigidbody;

	/// <summary>
	/// Number of active siren requests; see the siren property.
	/// </summary>
	private int _sirenCount;
	
	public string Comment { get { return comment; } }
	public Texture2D Icon { get { return icon; } }

	public int CurrentLaneIndex { get { return _carController.ClosestLane; } }
	/// <summary>
	/// Returned in km/h, not m/s.
	/// </summary>
	public float MaxSpeed { get { return speedInKmHBoost; } }
	/// <summary>
	/// Converts the stored m/s to km/h.
	/// </summary>
	public float SpeedInKmH { get { return _speed * 3.6f; } }
	public float SpeedInMs { get { return _speed; } }
	/// <summary>
	/// For example, the default 40 km/h gives about 11.11 m/s.
	/// </summary>
	public float DeafaultSpeedInMs { get { return speedInKmH * 0.2777778f; } }

	public float FirstDropProbability { get { return firstDropProbability; } }
	public int CarClass { get { return carClass; } }

	public bool IsDead
	{
		get { return _hp <= 0; }
	}

	public bool IsInvulnerable
	{
		get { return _invulnarabilityTimer > Mathf.Epsilon; }
	}

	private float addAccelPitch = 0.1f;
	private Rigidbody cachedRigidbody
	{
		get
		{
			if (_rigidbody == null)
			{
				_rigidbody = GetComponent<Rigidbody>();
			}
			return _rigidbody;
		}
	}
	
	enum StateVertical
	{
		Boost,
		Brakes,
		Normal
	}

	/// <summary>
	/// Each true assignment adds one request and each false removes one, floored at 0. The getter
	/// is true while any request is left. For example, two opponents appearing give 2, and one
	/// disappearing leaves 1, so the siren stays on.
	/// </summary>
	public bool siren
	{
		get
		{
			return _sirenCount != 0;
		}
		set
		{
			_sirenCount = Mathf.Max(0, _sirenCount + (value ? 1 : -1));
			// Pushes the resulting on or off state, not the raw assignment, to the animator and
			// the sound manager.
			if (_animator) _animator.SetBool("siren", siren);
			if (SingletonMonoBehaviour<SoundManager>.instance)
				SingletonMonoBehaviour<SoundManager>.instance.SetPlayerCarFlasherState(siren);
		}
	}

	private bool isNormalSpeed
	{
		// True within 0.1 m/s of the default speed. It picks the normal or the quick lane-switch
		// sound.
		get { return Mathf.Abs(_carController.Speed - speedInKmH * 0.2777778f) < 0.1f; }
	}

	/// <summary>
	/// Zeroing the count first makes the following false assignment stay at 0 (Max(0, -1)) while
	/// still pushing "off" to the animator and sound.
	/// </summary>
	public void DeactivateAllSiren()
	{
		_sirenCount = 0;
		siren = false;
	}
		
	private void Start()
	{
		_hp = hp;
		_stateVertical = StateVertical.Normal;
		_speed = speedInKmH * 0.2777778f;

		_carController = GetComponent<CarController>();
		// The car starts in the centre lane.
		_carController.Init(Road.LaneInCenter, timeToLaneSwitch);

		_jitterOnBreaks = 0f;

		_carRenderer = GetComponentInChildren<CarRenderer>();

		// Spawns each configured prefab as a child, using its stored local transform.
		foreach (var data in prefabData)
		{
			GameObject node = Instantiate(data.prefab);
			node.name = data.name;
			node.transform.parent = transform;
			node.transform.localPosition = data.localPositon;
			node.transform.localRotation = data.localRotation;
			node.transform.localScale = data.localScale;
		}
		_animator = GetComponent<Animator>();
		// Rebind runs after the prefab children are parented, so the animator's bindings are
		// rebuilt with them present.
		_animator.Rebind();
		_hitsVfx = GetComponentInChildren<CarHitsVfx>();
		_dountVfx = GetComponentInChildren<CarDonutVfx>();
		_carSmokeVfxs = GetComponentsInChildren<CarSmokeVfx>();

		Array.ForEach(_carSmokeVfxs, (a) => { a.Play(); });

		UpdateRigidbodyConstraints();
	}
	
	/// <summary>
	/// Handles the single input event of this frame. Boost and Brakes replace each other, and each
	/// press restarts the state timer.
	/// </summary>
	private void UpdateInput()
	{
		PlayerInputEvent currentEvent = SingletonMonoBehaviour<PlayerInput>.instance.currentEvent;
		if(currentEvent == PlayerInputEvent.SpeedUp)
		{
			_timeForVerticalStateReset = boostTime;
			_stateVertical = StateVertical.Boost;

			SingletonMonoBehaviour<SoundManager>.instance.PlaySfxOrChangeVolumeAndPitch(SoundEffect.PlayerCarAccelerate, 1f, 0f, 1f,
				addAccelPitch);
		}
		else if(currentEvent == PlayerInputEvent.SlowDown)
		{
			_timeForVerticalStateReset = brakesTime;
			_stateVertical = StateVertical.Brakes;

			SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(SoundEffect.PlayerCarBrakes);

			// Brake penalty. Once the count reaches GamePlay.brakesPenaltyOnCount while the car is
			// not invulnerable, a penalty car spawns and the count resets. Any other brake
			// restarts the timeout window. Example: with a count of 3, the first two presses each
			// restart the window, and a third press before it expires spawns the car.
			_sequentialBrakesCount++;
			if (_sequentialBrakesCount >= SingletonMonoBehaviour<GamePlay>.instance.brakesPenaltyOnCount && !IsInvulnerable)
			{
				_sequentialBrakesCount = 0;
				_brakesPenaltyTimeout = 0f;
				if (SingletonMonoBehaviour<TrafficGenerator>.instance)
				{
					SingletonMonoBehaviour<TrafficGenerator>.instance.SpawnPenaltyCar();
				}
			}
			else
			{
				_brakesPenaltyTimeout = SingletonMonoBehaviour<GamePlay>.instance.brakesPenaltyTimeout;
			}
		}
		else if(currentEvent == PlayerInputEvent.MoveLeft)
		{
			// Lanes run 0–4. The check allows the desired lane to end up at most two lanes left of
			// the closest lane. From closest 2 and desired 2, two presses reach 0. From closest 3
			// and desired 1, the press is ignored.
			if (_carController.DesiredLane > 0 && _carController.ClosestLane - _carController.DesiredLane < 2)
			{
				_carController.DesiredLane--;
				SingletonMonoBehaviour<GamePlay>.instance.NotifyMoveSides();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(isNormalSpeed ? SoundEffect.PlayerCarSwitchLine : SoundEffect.PlayerCarQuickSwitchLine);
			}
		}
		else if(currentEvent == PlayerInputEvent.MoveRight)
		{
			// Mirror of the left check: after the increment, the desired lane is at most 4 and at
			// most two lanes right of the closest lane.
			if (_carController.DesiredLane < 4f && _carController.ClosestLane - _carController.DesiredLane > -2)
			{
				_carController.DesiredLane++;
				SingletonMonoBehaviour<GamePlay>.instance.NotifyMoveSides();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(isNormalSpeed ? SoundEffect.PlayerCarSwitchLine : SoundEffect.PlayerCarQuickSwitchLine);
			}
		}
	}

	/// <summary>
	/// Inactive allows only X movement. PlayingGame also frees rotation about X. Every other state
	/// removes all constraints, so the crash can tumble freely.
	/// </summary>
	private void UpdateRigidbodyConstraints()
	{
		if (GamePlay.state == GamePlay.State.Inactive)
		{
			cachedRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationZ |
			                        RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX |
			                        RigidbodyConstraints.FreezePositionY;
		}
		else if (GamePlay.state == GamePlay.State.PlayingGame)
		{
			cachedRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationZ |
			                              RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionY;
		}
		else
		{
			cachedRigidbody.constraints = RigidbodyConstraints.None;
		}
	}

	/// <summary>
	/// Creates a "Jitter" child on first use and moves every other child under it, so the whole
	/// visual car shakes as one.
	/// </summary>
	private void SetJitter(float jitter)
	{
		if (_jitterNode == null)
		{
			GameObject jitterObj = new GameObject("Jitter");
			_jitterNode = jitterObj.transform;
			_jitterNode.parent = transform;
			_jitterNode.localRotation = Quaternion.identity;
			_jitterNode.localScale = new Vector3(1f, 1f, 1f);
		}
		// The local position is reset on each call, so the offset below never accumulates across
		// frames.
		_jitterNode.localPosition = new Vector3(0f, 0f, 0f);

		// Runs on every call, so children added later are also moved under the jitter node.
		if (transform.childCount > 1)
		{
			List<Transform> exceptJitter = new List<Transform>();
			foreach (Transform childTransform in transform)
			{
				if (childTransform != _jitterNode)
				{
					exceptJitter.Add(childTransform);
				}
			}
			foreach (Transform exceptTransform in exceptJitter)
			{
				exceptTransform.parent = _jitterNode;
			}
		}

		// The offset is applied along world Z after the reset.
		_jitterNode.position += new Vector3(0f, 0f, jitter);
	}
	
	private void Update()
	{
		if (_animator)
		{
			_animator.SetFloat("InvulnarabilityTimer", _invulnarabilityTimer);
		}

		// Constraints are reapplied every frame, so they follow any change of game state.
		UpdateRigidbodyConstraints();
		
		switch (GamePlay.state)
		{
			case GamePlay.State.Inactive:
				GamePlay.playerCamera.state = PlayerCamera.State.Normal;
				SetJitter(0f);
				// Scaling by (1, 0, 1) removes vertical velocity while keeping horizontal motion.
				cachedRigidbody.velocity = Vector3.Scale(cachedRigidbody.velocity, new Vector3(1f, 0f, 1f));
				
				// While inactive, the controller is held at the default speed and _speed is left
				// untouched.
				_carController.Speed = speedInKmH * 0.2777778f;
				UpdateWheels();

				break;
			case GamePlay.State.PlayingGame:
				// Invulnerability ticks down only while playing.
				_invulnarabilityTimer = Mathf.Max(_invulnarabilityTimer - Time.deltaTime, 0f);

				if (_brakesPenaltyTimeout > 0f)
				{
					_brakesPenaltyTimeout -= Time.deltaTime;
					if (_brakesPenaltyTimeout <= 0f)
					{
						_brakesPenaltyTimeout = 0f;
						_sequentialBrakesCount = 0;
					}
				}

				// Input is read before the camera mapping below, so a press shows in the camera on
				// the same frame.
				UpdateInput();

				if (_stateVertical == StateVertical.Normal)
				{
					GamePlay.playerCamera.state = PlayerCamera.State.Normal;
				}
				else if (_stateVertical == StateVertical.Boost)
				{
					GamePlay.playerCamera.state = PlayerCamera.State.Boost;
				}
				else if (_stateVertical == StateVertical.Brakes)
				{
					GamePlay.playerCamera.state = PlayerCamera.State.Brakes;
				}

				// Remaining brake time as a fraction of brakesTime: 1 at the press, falling to 0.
				// Jitter is multiplied by its square here and once more in SetJitter. Example:
				// brakesTime 1 and 0.5 s left give a fader of 0.5, so with amp 0.2 the peak offset
				// is 0.2 × 0.125 = 0.025.
				var _jitterFader = (_timeForVerticalStateReset) / brakesTime;
				if (_stateVertical == StateVertical.Brakes)
				{
					_jitterOnBreaks = jitterOnBreaksAmp * Mathf.Sin(_timeForVerticalStateReset * jitterOnBreaksFreq) * Mathf.Pow(_jitterFader, 2f);
				}
				else
				{
					_jitterOnBreaks = 0f;
				}
				SetJitter(_jitterOnBreaks * _jitterFader);

				var filterSpeed = speedInKmH * 0.2777778f;
				if (_stateVertical != StateVertical.Normal)
				{
					// When the timer drops below 0, the state returns to Normal and the target
					// speed on this frame stays at the default.
					_timeForVerticalStateReset -= Time.deltaTime;
					if (_timeForVerticalStateReset < 0f)
					{
						_stateVertical = StateVertical.Normal;
					}

					if (_stateVertical == StateVertical.Boost)
					{
						filterSpeed = speedInKmHBoost * 0.2777778f;
					}
					else if (_stateVertical == StateVertical.Brakes)
					{
						filterSpeed = speedInKmHBrakes * 0.2777778f;
					}
				}

				cachedRigidbody.velocity = Vector3.Scale(cachedRigidbody.velocity, new Vector3(1f, 0f, 1f));

				// Worked example: _speed 11.11 m/s with boost target 16.67, deltaTime 0.02 and
				// filter time 0.1 gives +1.11 m/s this frame.
				_speed += (filterSpeed - _speed) * Time.deltaTime / speedFilterTime;

				_carController.Speed = _speed;
				UpdateWheels();

				break;
			// During the accident effect, the car is treated as stopped once both squared
			// velocities fall under 0.1 or it drops below y = -1. It is then pinned with infinite
			// drag and GamePlay is told.
			case GamePlay.State.PlayingTrafficAccidentEffect:
				DeactivateAllSiren();
				bool velocityIsFrozen = cachedRigidbody.velocity.sqrMagnitude < 0.1f && cachedRigidbody.angularVelocity.sqrMagnitude < 0.1f;
				bool carFallenOutOfTheGameArea = cachedRigidbody.position.y < -1f;
				if (velocityIsFrozen || carFallenOutOfTheGameArea)
				{
					cachedRigidbody.velocity = Vector3.zero;
					cachedRigidbody.drag = float.PositiveInfinity;
					cachedRigidbody.angularDrag = float.PositiveInfinity;
					SingletonMonoBehaviour<GamePlay>.instance.NotifyCarStopped();
				}
				break;
		}
	}

	private void UpdateWheels()
	{
		
	}

	public void NotifyOpponentAppear()
	{
		siren = true;
	}
	
	public void NotifyOpponentDisappear()
	{
		siren = false;
	}

	/// <summary>
	/// Opponents pay donuts. Traffic either damages the car or gives a reward, then both cars get a
	/// CarCollisionReaction push. An opponent is destroyed after the traffic handling. Landing on
	/// "bottom" during the accident plays a sound.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		Traffic traffic = collision.gameObject.GetComponent<Traffic>();
		Opponent opponent = collision.gameObject.GetComponent<Opponent>();
		
		if (opponent != null)
		{
			SingletonMonoBehaviour<PlayerProfile>.instance.ChangeDonuts(opponent.Reward, true);
		}
		
		if (traffic != null)
		{
			// Both reactions and the player's velocity are captured before Damage or OnDead change
			// anything.
			var myCollisionReaction = new CarCollisionReaction(cachedRigidbody);
			var otherCollisionReaction = new CarCollisionReaction(collision.collider.attachedRigidbody);
			
			Vector3 myVelocity = cachedRigidbody.velocity;
			
			switch (traffic.collisionType)
			{
				case Traffic.CollisionType.Punish:
					Damage();
					break;
				case Traffic.CollisionType.Reward:
					traffic.GetReward(collision);
					break;
				default:
					// Any collision type other than Punish or Reward throws.
					throw new ArgumentOutOfRangeException("Haven't iplementation for collision type: " + traffic.collisionType);
			}

			// Runs only when this collision emptied hp while the game was still playing.
			if (GamePlay.state == GamePlay.State.PlayingGame && IsDead)
			{
				OnDead();
				
				float angularVelocity = 0f;
				Vector3 crossDot = Vector3.zero;
				
				// For each contact, the horizontal unit vector from the centre of mass to the
				// contact is dotted with the cross product of the contact normal and up, and
				// scaled by -0.25 × the relative speed. Together these set the direction and
				// strength of the yaw spin.
				for (int k = 0; k < collision.contacts.Length; k++)
				{
					var relativePosition = collision.contacts[k].point 
					                       - cachedRigidbody.worldCenterOfMass;
					relativePosition.y = 0f;
					relativePosition.Normalize();
					crossDot = Vector3.Cross(collision.contacts[k].normal, Vector3.up);

					float normalSensitive = -0.25f * collision.relativeVelocity.magnitude;
					angularVelocity += normalSensitive
					                   * Vector3.Dot(crossDot, relativePosition);
				}

				// The average yaw is pushed away from zero to at least 2 rad/s. For example, 0.8
				// becomes 2, -5 stays -5, and exactly 0 becomes -2.
				angularVelocity /= collision.contacts.Length;

				if (angularVelocity > 0f)
				{
					angularVelocity = Mathf.Max(angularVelocity, 2f);
				}
				else
				{
					angularVelocity = Mathf.Min(angularVelocity, -2f);
				}

				myCollisionReaction.angularVelocity = new Vector3(0f, angularVelocity, 0f);
				// Upward kick of 20–35% of the current speed, capped at 10.
				myCollisionReaction.velocity = myVelocity
				                               + Vector3.up * Mathf.Min(myVelocity.magnitude * Random.Range(0.2f, 0.35f),
					                               10f);

				// Raises Unity's default cap on angular velocity, so the spin above is not
				// clipped.
				cachedRigidbody.maxAngularVelocity = 20f;

				SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(SoundEffect.PlayerCarCrash);
			}
			else if (traffic.HitWithPlayerCatSoundEffect != SoundEffect.None)
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(traffic.HitWithPlayerCatSoundEffect);
			}

			traffic.GetComponent<CarController>().enabled = false;

			// A penalty car is thrown back against the player's direction at 90% speed with a
			// small lift. Other traffic is thrown forward with a larger lift.
			if (traffic.isPenaltyCar)
			{
				otherCollisionReaction.velocity = -myVelocity * 0.9f + Vector3.up * myVelocity.magnitude * 0.1f;
			}
			else
			{
				otherCollisionReaction.velocity = myVelocity * 0.9f + Vector3.up * myVelocity.magnitude * 0.2f;
			}
			
			myCollisionReaction.Apply(cachedRigidbody);
			otherCollisionReaction.Apply(collision.collider.attachedRigidbody);
			
			ParticleManager.ShowCarSparks(collision);
		}

		if (opponent != null)
		{
			Destroy(opponent.gameObject);
			SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(SoundEffect.GamePersuitComplete);
			SingletonMonoBehaviour<GamePlay>.instance.NotifyHitEnemy();
		}
		
		if(collision.gameObject.name == "bottom"
			&& GamePlay.state == GamePlay.State.PlayingTrafficAccidentEffect)
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(SoundEffect.PlayerCarHitAsphalt);
		}
	}

	/// <summary>
	/// Stops the player's driving, siren and smoke, tells GamePlay about the accident and reapplies
	/// the constraints. After 5 s, ForceStopPhysicAfterDelay zeroes the car's motion.
	/// </summary>
	private void OnDead()
	{
		_carController.enabled = false;
		siren = false;

		Array.ForEach(_carSmokeVfxs, (a) => { a.Stop(); });

		SingletonMonoBehaviour<GamePlay>.instance.NotifyTrafficAccident();
		
		UpdateRigidbodyConstraints();

		StartCoroutine(ForceStopPhysicAfterDelay());
	}

	private IEnumerator ForceStopPhysicAfterDelay()
	{
		yield return new WaitForSeconds(5f);
		cachedRigidbody.velocity = Vector3.zero;
		cachedRigidbody.angularVelocity = Vector3.zero;
	}
	
	/// <summary>
	/// Only donuts change state here, but every collectible gets NotifyCollect.
	/// </summary>
	private void OnTriggerEnter(Collider collider)
	{
		Collectible collectible = collider.GetComponent<Collectible>();

		if (collectible != null)
		{
			switch (collectible.type)
			{
				case CollectibleType.Donut:
					if (_dountVfx)
					{
						_dountVfx.Play();
					}

					SingletonMonoBehaviour<PlayerProfile>.instance.ChangeDonuts(collectible.amount, true);
					SetInvulnarability(invulnarabilityTimeAfterDonutsCollect);
					break;
			}

			collectible.NotifyCollect();
		}
	}

	/// <summary>
	/// GamePlay hears about every hit that is not blocked by invulnerability, even on a dead car.
	/// Health only changes when the car is alive and vulnerable. Example: hp 3 falls to 2 and
	/// grants invulnarabilityTimeAfterDamage of invulnerability. A hit that reaches 0 grants none.
	/// </summary>
	private void Damage(int damage = 1)
	{
		if (!IsInvulnerable)
		{
			SingletonMonoBehaviour<GamePlay>.instance.NotifyPlayerDamage();
		}

		if (IsInvulnerable || IsDead)
		{
			return;
		}
		
		_hp = Mathf.Max(0, _hp - damage);

		if (_hitsVfx)
		{
			_hitsVfx.UpdateHits(_hp, hp);
		}
		
		if (!IsDead)
		{
			SetInvulnarability(invulnarabilityTimeAfterDamage);
		}
	}

	public void SetInvulnarability(float time)
	{
		_invulnarabilityTimer = time;
	}
	
	public float GetInvulnarability()
	{
		return _invulnarabilityTimer;
	}
	
	public IndicatorValues GetIndicatorValues()
	{
		return new IndicatorValues(speedInKmH, timeToLaneSwitch, carClass, hp);
	}

	/// <summary>
	/// Plays the flatten animation now, and after 0.7 s DeadWithDelay applies the full remaining hp
	/// as damage and calls OnDead.
	/// </summary>
	public void OnBigDonutCollisionEnter()
	{
		if(IsDead)
		{
			return;
		}

		SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(SoundEffect.BigDonutHitThePlayerCar);

		SetAnimatorFlattenState(AnimatorFlattenState.FlattenByY);

		if (_hitsVfx)
		{
			_hitsVfx.UpdateHits(_hp, _hp);
		}

		StartCoroutine(DeadWithDelay());
	}

	private void SetAnimatorFlattenState(AnimatorFlattenState animatorFlattenState)
	{
		_animator.SetInteger(AnimatorkeyFlatten, (int) animatorFlattenState);
	}

	private IEnumerator DeadWithDelay()
	{
		yield return new WaitForSeconds(0.7f);
		Damage(_hp);
		// OnDead runs whether or not Damage got past invulnerability.
		OnDead();
	}

	public void OnTankCollisionEnter(Collision collision, Rigidbody tankRigidBody)
	{
		// Invulnerability, or a car already dead, cancels the whole tank hit. Otherwise the hit
		// kills outright.
		if(IsInvulnerable || IsDead)
		{
			return;
		}

		var myRigidbody = cachedRigidbody;
		Vector3 myVelocity = myRigidbody.velocity;
		var myCollisionReaction = new CarCollisionReaction(myRigidbody);
		// Damage(_hp) empties health in one call before OnDead.
		Damage(_hp);
		OnDead();
				
		float angularVelocity = 0f;
		Vector3 crossDot = Vector3.zero;
				
		for (int k = 0; k < collision.contacts.Length; k++)
		{
			var relativePosition = collision.contacts[k].point 
			                       - myRigidbody.worldCenterOfMass;
			relativePosition.y = 0f;
			relativePosition.Normalize();
			crossDot = Vector3.Cross(collision.contacts[k].normal, Vector3.up);

			float normalSensitive = -0.25f * collision.relativeVelocity.magnitude;
			angularVelocity += normalSensitive
			                   * Vector3.Dot(crossDot, relativePosition);
		}

		angularVelocity /= collision.contacts.Length;

		if (angularVelocity > 0f)
		{
			angularVelocity = Mathf.Max(angularVelocity, 2f);
		}
		else
		{
			angularVelocity = Mathf.Min(angularVelocity, -2f);
		}

		myCollisionReaction.angularVelocity = new Vector3(0f, angularVelocity, 0f);
		// Compared with traffic crashes, this gives a stronger lift (65–75% of speed, capped at
		// 10) plus a world-forward push of 20% of speed.
		myCollisionReaction.velocity = myVelocity
		                               + Vector3.up * Mathf.Min(myVelocity.magnitude * Random.Range(0.65f,0.75f),
			                               10f)
									   + Vector3.forward * (myVelocity.magnitude * 0.2f);

		myRigidbody.maxAngularVelocity = 20f;

		myCollisionReaction.Apply(myRigidbody);

		SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(SoundEffect.PlayerCarCrash);
	}

	/// <summary>
	/// Releases any siren so the sound manager's flasher state is switched off.
	/// </summary>
	private void OnDestroy()
	{
		DeactivateAllSiren();
	}

	/// <summary>
	/// Each rating list is ordered so that List.Find returns the first entry whose threshold the
	/// stat satisfies. The final catch-all entry means every finite stat matches. The parameterless
	/// constructor leaves all ratings at 0.
	/// </summary>
	public class IndicatorValues
	{
		List<Tuple<float, int>> speedIndicators;
		List<Tuple<float, int>> timeToLaneSwitchIndicators;
		List<Tuple<int, int>> rarityIndicators;

		public int speed;
		public int agility;
		public int rarity;
		public int vitality;

		public IndicatorValues()
		{
			speedIndicators = new List<Tuple<float, int>>();
			speedIndicators.Add(180f, 1);
			speedIndicators.Add(240f, 2);
			speedIndicators.Add(270f, 3);
			speedIndicators.Add(310f, 4);
			speedIndicators.Add(350f, 5);
			speedIndicators.Add(500f, 6);
			speedIndicators.Add(600f, 7);
			speedIndicators.Add(650f, 8);
			speedIndicators.Add(float.MaxValue, 9);
			
			timeToLaneSwitchIndicators = new List<Tuple<float, int>>();
			timeToLaneSwitchIndicators.Add(1.7f, 1);
			timeToLaneSwitchIndicators.Add(0.7f, 2);
			timeToLaneSwitchIndicators.Add(0.4f, 3);
			timeToLaneSwitchIndicators.Add(0.3f, 4);
			timeToLaneSwitchIndicators.Add(0.2f, 5);
			timeToLaneSwitchIndicators.Add(0.17f, 6);
			timeToLaneSwitchIndicators.Add(0.15f, 7);
			timeToLaneSwitchIndicators.Add(0.1f, 8);
			timeToLaneSwitchIndicators.Add(float.MinValue, 9);
			
			rarityIndicators = new List<Tuple<int, int>>();
			rarityIndicators.Add(1, 1);
			rarityIndicators.Add(2, 3);
			rarityIndicators.Add(3, 6);
			rarityIndicators.Add(int.MaxValue, 9);
		}

		public IndicatorValues(float speedInKmH, float timeToLaneSwitch, int carClass, int hp)
		{
			speedIndicators = new List<Tuple<float, int>>();
			speedIndicators.Add(180f, 1);
			speedIndicators.Add(240f, 2);
			speedIndicators.Add(270f, 3);
			speedIndicators.Add(310f, 4);
			speedIndicators.Add(350f, 5);
			speedIndicators.Add(500f, 6);
			speedIndicators.Add(600f, 7);
			speedIndicators.Add(650f, 8);
			speedIndicators.Add(float.MaxValue, 9);
			
			timeToLaneSwitchIndicators = new List<Tuple<float, int>>();
			timeToLaneSwitchIndicators.Add(1.7f, 1);
			timeToLaneSwitchIndicators.Add(0.7f, 2);
			timeToLaneSwitchIndicators.Add(0.4f, 3);
			timeToLaneSwitchIndicators.Add(0.3f, 4);
			timeToLaneSwitchIndicators.Add(0.2f, 5);
			timeToLaneSwitchIndicators.Add(0.17f, 6);
			timeToLaneSwitchIndicators.Add(0.15f, 7);
			timeToLaneSwitchIndicators.Add(0.1f, 8);
			timeToLaneSwitchIndicators.Add(float.MinValue, 9);
			
			rarityIndicators = new List<Tuple<int, int>>();
			rarityIndicators.Add(1, 1);
			rarityIndicators.Add(2, 3);
			rarityIndicators.Add(3, 6);
			rarityIndicators.Add(int.MaxValue, 9);

			// Speed rating uses the first upper bound at or above the speed; for example, 250 km/h
			// gives 3.
			speed = speedIndicators.Find(a => speedInKmH <= a._1)._2;
			// Lane-switch thresholds fall, so a slower switch matches earlier. For example, 0.25 s
			// fails 1.7, 0.7, 0.4 and 0.3 but passes 0.2, giving 5.
			agility = timeToLaneSwitchIndicators.Find(a => timeToLaneSwitch >= a._1)._2;
			// Class 2 gives 3, and any class above 3 gives 9.
			rarity = rarityIndicators.Find(a => carClass <= a._1)._2;
			vitality = hp;
		}
	}
		
	/// <summary>
	/// Placement of one child prefab that Start spawns under the car.
	/// </summary>
	[Serializable]
	public class PrefabData
	{
		public string name;
		public GameObject prefab;
		public Vector3 localPositon;
		public Quaternion localRotation;
		public Vector3 localScale;
	}
	
	/// <summary>
	/// Written to the "Flatten" animator integer as Idle 0 and FlattenByY 1.
	/// </summary>
	enum AnimatorFlattenState
	{
		Idle,
		FlattenByY
	}
}
