/*
 * Runs one footballer as a state machine. Init copies a player record into ratings and kit visuals
 * and tunes steering and AI timing by difficulty. It then starts a coroutine that calls the
 * machine's Custom step every aiUpdateFrequency seconds, while Update feeds the animator every
 * frame. The query methods measure distances to the ball, the goals, teammates and opponents.
 * CanPass, CanScore and FindRandomShot also record the chosen kick in ballKickData, which callers
 * read back through BallKickData after a true result. Awake must run before Init, because Init
 * uses the cached steering controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Others;
using Others.Enums;
using ByTheTale.StateMachine;
using UnityEngine;
using States.Player;
using Managers;
using System.Linq;

namespace Entities {
	/// <summary>
	/// Unity adds a SteeringBehavioursController to the object if it lacks one, so Awake's lookup
	/// of it cannot come back empty on a fresh object.
	/// </summary>
	[RequireComponent (typeof (SteeringBehavioursController))]
	public class Player : MachineBehaviour
	{
		/// <summary>
		/// Describes one planned kick. The copy constructor copies all five fields; receiver is a
		/// reference, so the copy names the same Player.
		/// </summary>
		[System.Serializable]
		public class KickData
		{
			/// <summary>
			/// For short passes this is the ball's travel time from TimeToCoverDistance. For long
			/// balls it is distance divided by the scaled arrival velocity. Shots build a new
			/// KickData and leave it at 0.
			/// </summary>
			public float 			time;
			public float			power;
			/// <summary>
			/// For shots this is the opposing goalkeeper, found with List.Find, and null if that
			/// team has no gk role.
			/// </summary>
			public Player 			receiver;
			public BallKickType 	ballKickType;
			public Vector3			destination;

			public KickData() { }

			public KickData(KickData data)
			{
				this.ballKickType = data.ballKickType;
				this.destination = data.destination;
				this.power = data.power;
				this.receiver = data.receiver;
				this.time = data.time;
			}
		}

		/// <summary>
		/// Holds the formation spot for each match phase. Note that Init takes its arguments as
		/// attack corner, defend corner, in-game, kick-off, which differs from the field order.
		/// </summary>
		[System.Serializable]
		public class Positions
		{
			public Transform attackCornerKick;
			public Transform kickOff;
			public Transform inGame;
			public Transform defendCornerKick;

			public void Init(Transform attackCornerKick, Transform defendCornerKick, Transform inGame, Transform kickOff)
			{
				this.attackCornerKick = attackCornerKick;
				this.defendCornerKick = defendCornerKick;
				this.inGame = inGame;
				this.kickOff = kickOff;
			}
		}

		[Header("Debug")]
		[SerializeField] TextMesh 				debugInfo;
		[SerializeField] Transform 				debugInfoRoot;

		[Header("UserControlIcon")]
		[SerializeField] Renderer 				userControlledIcon;
		/// <summary>
		/// Hidden by Init; while it is active, LateUpdate turns it to face the main camera.
		/// </summary>
		[SerializeField] Transform				userControlledIconRoot;

		[Header("Other")]
		public Animator						animator;

		/// <summary>
		/// Init and RefreshData switch these on or off from the player record; each group keeps
		/// only the variant that matches the record.
		/// </summary>
		public Renderer						bootsMesh, 
											gloves, 
											jeasryTuckedMesh, 
											jeasryUnTuckedMesh,
											longHairMesh,
											shotHairMesh,
											skinMesh, 
											socksLongMesh, 
											socksNormalMesh, 
											socksShortMesh;

		public Transform 					arrow;

		public string _name;
		public string surname;
		public string jearsyname;
		public int kitNumber;
		public Boot boot;
		public Hair hair;
		public KitTuck kitTuck;
		/// <summary>
		/// Init sets matchRole and defaultRole to the same role. A gk matchRole enables gloves and
		/// keeps the player out of passes, support picks and random picks.
		/// </summary>
		public Role matchRole;
		public Role defaultRole;
		public Skin skin;
		public Socks socks;
		public Position defaultPosition;
		public PreferredFoot foot;

		/// <summary>
		/// Speed scales the steering force and places sprintSpeed between the normal and fast move
		/// speeds. Power times ballKickForce is the most force this player can kick with.
		/// </summary>
		public float acceleration;
		public float accuracy;
		public float energy;
		public int id;
		public float power;
		public float rating;
		public float speed;
		public float stamina;
		public float tackling;

		AnimationController			animController;
		/// <summary>
		/// CanPass changes this object in place, but CanScore and FindRandomShot replace it. A
		/// reference taken from BallKickData before a shot is found therefore keeps the old pass.
		/// </summary>
		KickData 					ballKickData = new KickData();
		Positions 					formationPositions = new Positions();
		/// <summary>
		/// When set, IsAThreat returns false; IsStillAThreat ignores it.
		/// </summary>
		bool						tagged;
		/// <summary>
		/// The number of seconds between Custom calls, chosen by difficulty. It must be set before
		/// the coroutine's first wait.
		/// </summary>
		float 						aiUpdateFrequency;
		float 						sprintSpeed;
		Player 						manToMark;
		Team 						team;
		Decision 					decision;
		Others.Enums.Tackle 		tackle;
		/// <summary>
		/// FindSupportSpotForAttackingPlayer falls back to this when no hot spot scores above zero.
		/// </summary>
		Vector3 					homePosition;
		SteeringBehavioursController steeringBehavioursController;

		/// <summary>
		/// Caches both components. Init and the Position property depend on the steering controller
		/// being cached here.
		/// </summary>
		void Awake()
		{
			animController 				= GetComponent<AnimationController>();
			steeringBehavioursController= GetComponent<SteeringBehavioursController>();
		}

		/// <summary>
		/// Registers every state once and makes Idle the state the machine starts in.
		/// </summary>
		public override void AddStates ()
		{
			AddState<Celebrate> ();
			AddState<ChaseBall> ();
			AddState<ControlBall> ();
			AddState<Idle> ();
			AddState<InterceptBall> ();
			AddState<KickBall> ();
			AddState<PickOutMan> ();
			AddState<PutBallBackIntoPlay> ();
			AddState<ReceiveBall> ();
			AddState<ReturnToHomePosition> ();
			AddState<Stumble> ();
			AddState<SupportChasingPlayer> ();
			AddState<SupportControllingPlayer> ();
			AddState<States.Player.Tackle> ();
			AddState<TakeSetPiece> ();
			AddState<TakeThrowIn> ();
			AddState<TendGoal> ();
			AddState<Weep> ();

			SetInitialState<Idle> ();
		}

		/// <summary>
		/// The order matters. Ratings are copied first because the steering force and sprint speed
		/// use speed. The difficulty values are set before StartCoroutine because the first wait
		/// reads aiUpdateFrequency.
		/// </summary>
		public void Init(Role role, Positions positions, Team team, Managers.DataManager.Player data)
		{
			_name = data.name;
			surname = data.surname;
			jearsyname = data.jearsyname;
			acceleration = data.acceleration;
			accuracy = data.accuracy;
			energy = data.energy;
			id = data.id;
			kitNumber = data.kitNumber;
			rating = data.rating;
			power = data.power;
			foot = data.foot;
			matchRole = defaultRole = role;
			speed = data.speed;
			stamina = data.stamina;
			tackling = data.tackling;

			// This multiplies the existing force, so each call adds another factor of speed.
			// RefreshData's rescale by data.speed / speed relies on the force carrying exactly one
			// such factor.
			steeringBehavioursController.SteeringForce 		*= speed;
			// Example: normal 5 and fast 8 give a range of 3, so speed 0.5 gives a sprintSpeed of
			// 6.5 and speed 1 gives 8.
			float range													= GameManager.Instance.MatchParameters.playerMoveFastSpeed - GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
			sprintSpeed													= GameManager.Instance.MatchParameters.playerMoveNormalSpeed + (range * speed);

			arrow.gameObject.SetActive(false);
			userControlledIconRoot.gameObject.SetActive(false);
			// The texture path is the folder plus the enum's name. Resources.Load returns null if
			// nothing is found there, and the as cast gives null if the asset is not a Texture.
			bootsMesh.material.mainTexture								= Resources.Load("Boots/" + data.boot.ToString()) as Texture;
			skinMesh.material.mainTexture								= Resources.Load("Skins/" + data.skin.ToString()) as Texture;

			if(matchRole == Role.gk)
			{
				gloves.enabled 											= true;
			}else
			{
				gloves.enabled 											= false;
			}

			// A hair value that matches no case leaves both hair renderers as they were; the tuck
			// and socks switches behave the same way.
			switch(data.hair)
			{
				case Hair.none:

					longHairMesh.enabled								= false;
					shotHairMesh.enabled                                = false;

					break;

				case Hair.shortHair:
					longHairMesh.enabled								= false;
					shotHairMesh.enabled								= true;

					break;

				case Hair.longHair:

					longHairMesh.enabled								= true;
					shotHairMesh.enabled								= false;

					break;
			}

			switch(data.kitTuck)
			{
				case KitTuck.tucked:

					jeasryTuckedMesh.enabled							= true;
					jeasryUnTuckedMesh.enabled 							= false;

					break;

				case KitTuck.untucked:

					jeasryTuckedMesh.enabled							= false;
					jeasryUnTuckedMesh.enabled 							= true;

					break;
			}

			switch(data.socks)
			{
				case Socks.longSocks:

					socksLongMesh.enabled 								= true;
					socksNormalMesh.enabled								= false;
					socksShortMesh.enabled								= false;

					break;

				case Socks.shortSocks:

					socksLongMesh.enabled								= false;
					socksNormalMesh.enabled								= false;
					socksShortMesh.enabled								= true;

					break;

				case Socks.normalSocks:

					socksLongMesh.enabled 								= false;
					socksNormalMesh.enabled								= true;
					socksShortMesh.enabled								= false;

					break;
			}

			this.team 													= team;
			formationPositions											= positions;

			// Starts the controller with the normal move speed as its top speed.
			// DetermineMoveSpeed may raise it to sprintSpeed later.
			steeringBehavioursController.Init(GameManager.Instance.MatchParameters.playerMoveNormalSpeed, GameManager.Instance.MatchParameters.playerSeperationDistance);

			// A difficulty outside the three cases leaves aiUpdateFrequency unchanged.
			switch(Stadium.Instance.Difficulty)
			{
			case Difficulty.easy: 
				aiUpdateFrequency											= GameManager.Instance.AiUpdateFrequencies.easyAIupdateFrequency;
				break;

			case Difficulty.normal:
				aiUpdateFrequency											= GameManager.Instance.AiUpdateFrequencies.normalAIupdateFrequency;
				break;

			case Difficulty.hard:
				aiUpdateFrequency											= GameManager.Instance.AiUpdateFrequencies.hardAIupdateFrequency;
				break;
			}

			// The collision-avoidance force and the look-ahead value both come from the same
			// difficulty tier.
			switch(Stadium.Instance.Difficulty)
			{
			case Difficulty.easy: 
				steeringBehavioursController.CollisionAvoidanceForce		= GameManager.Instance.MatchParameters.collisionAvoidanceForces.easy;
				steeringBehavioursController.LookAheadSq				= GameManager.Instance.MatchParameters.lookAheadDistances.easy;
				break;

			case Difficulty.normal:
				steeringBehavioursController.CollisionAvoidanceForce		= GameManager.Instance.MatchParameters.collisionAvoidanceForces.normal;
				steeringBehavioursController.LookAheadSq				= GameManager.Instance.MatchParameters.lookAheadDistances.normal;
				break;

			case Difficulty.hard:
				steeringBehavioursController.CollisionAvoidanceForce		= GameManager.Instance.MatchParameters.collisionAvoidanceForces.hard;
				steeringBehavioursController.LookAheadSq				= GameManager.Instance.MatchParameters.lookAheadDistances.hard;
				break;
			}
			// The coroutine is started by name and runs until it is stopped or the object is
			// deactivated. Each Init call starts another one; RefreshData starts none.
			StartCoroutine("CustomUpdate");
		}

		public override void LateUpdate ()
		{
			base.LateUpdate ();
			// Looks up Camera.main each frame and only turns the icon while its root is active in
			// the hierarchy.
			if(userControlledIconRoot.gameObject.activeInHierarchy)
				userControlledIconRoot.LookAt(Camera.main.transform);
			// Empties the debug text once per frame after all Update calls have run.
			debugInfo.text 												= string.Empty;
		}

		/// <summary>
		/// Runs the machine's Custom step at the AI rate, separate from the frame rate. Harder
		/// difficulties can use a different interval.
		/// </summary>
		public IEnumerator CustomUpdate()
		{
            while(true)
            {
    			// aiUpdateFrequency is read on every pass, so a change made by RefreshData applies
    			// from the next wait.
    			yield return new WaitForSeconds(aiUpdateFrequency);
    			base.Custom();
            }
		}

		public override void Update ()
		{
			base.Update();

			float velocity 												= steeringBehavioursController.Velocity.magnitude; // velocity, how fast
			// This local hides the speed rating field for the rest of Update.
			float speed													= 0f;

			// This is an exact float comparison. At normal top speed the blend value is velocity /
			// (2 × normal), so a walk from 0 to 5 with normal 5 maps to 0 to 0.5. When sprinting,
			// the gap above normal speed is scaled to 0 to 1, doubled, and clamped to 0.5 to 1.
			// For example, with normal 5, max 8 and velocity 6.5: (1.5 / 3) × 2 = 1.
			if(steeringBehavioursController.MaxSpeed == GameManager.Instance.MatchParameters.playerMoveNormalSpeed)
			{
				speed													= velocity / (2f * GameManager.Instance.MatchParameters.playerMoveNormalSpeed);
			}else
			{
				speed													= (velocity - GameManager.Instance.MatchParameters.playerMoveNormalSpeed) / (steeringBehavioursController.MaxSpeed - GameManager.Instance.MatchParameters.playerMoveNormalSpeed);
				speed													= Mathf.Clamp(2f * speed, 0.5f, 1f);
			}
			
			animator.SetFloat("velocity", velocity);
			animator.SetFloat("speed", speed);
		}

		public override void OnCollisionEnter (Collision collision)
		{
			base.OnCollisionEnter (collision);

			// A touch counts only while the match is on and no keeper holds the ball; any other
			// collision is ignored here.
			if(collision.gameObject.tag == "Ball" 
			   &&  Stadium.Instance.MatchStatus == MatchStatus.on
			   &&  !Stadium.Instance.KeeperHasBall)
			{
				Team.SetInControl(this);
				
				// The keeper is still made the team's controlling player, but its state is left
				// unchanged.
				if(matchRole != Role.gk)
					ChangeState<ControlBall>();
			}
		}

		public bool AtTarget()
		{
			// Compares the squared distance, so the player counts as arrived within about 0.32
			// units of the steering target.
			return Vector3.SqrMagnitude(steeringBehavioursController.SteeringTarget - Position) <= 0.1f;
		}

		public bool BallWithinControlDistance()
		{
			// The distance is three-dimensional, so the ball's height counts too. A ball above 0.5
			// never counts as controllable.
			return Vector3.Magnitude(Ball.Instance.Position - Position) <= GameManager.Instance.MatchParameters.ballControlDist && Ball.Instance.Position.y <= 0.5f;
		}

		public bool BallWithinKeeperRange()
		{
			return Vector3.Magnitude(Ball.Instance.Position - Position) <= GameManager.Instance.MatchParameters.ballKeeperRange;
		}

		public bool BallWithinRangeForKeeperToChaseDown()
		{
			// Measures from this team's goal, not from the player; BallWithinTendGoalDistance does
			// the same with a different limit.
			return Vector3.Magnitude(Ball.Instance.Position - Team.Goal.Position) <= GameManager.Instance.MatchParameters.ballRangeForKeeperChaseDown;
		}

		public bool BallWithinTackleDistance()
		{
			return Vector3.Magnitude(Ball.Instance.Position - Position) <= GameManager.Instance.MatchParameters.ballTackleDistance && Ball.Instance.Position.y <= 0.5f;
		}

		public bool BallWithinTendGoalDistance()
		{
			return Vector3.Magnitude(Ball.Instance.Position - team.Goal.Position) <= GameManager.Instance.MatchParameters.ballTendGoalDistance;
		}

		/// <summary>
		/// Scans every teammate except this player, the keeper, and those tackling, stumbling or
		/// closer than minPassDistance. It keeps the safe option that ends nearest the opponent
		/// goal and writes it to ballKickData. Receivers within the short range are tested by ball
		/// flight and intercept points. Farther receivers get a long ball if the kick can reach
		/// them and no opponent is close to them.
		/// </summary>
		public bool CanPass(float minPassDistance, Vector3 direction, bool onlyPassDirectlyInFrontOfMe = false)
		{
			bool isPassSafe									= false;
			float distanceToGoal 							= 0;
			float distanceToReceiver 						= 0f;
			float power 									= 0f;
			// Sets the starting bound, so a candidate 150 or more from the opponent goal is never
			// accepted.
			float closestDistToGoalSoFar 					= 150f;
			float time 										= 0;

			for(int i = 0; i < team.Players.Count; i++)
			{
				// Make sure we dont check ourselves and we dont check the goalkeeper
				if(team.Players[i] != this && team.Players[i].matchRole != Role.gk 
					&& !team.Players[i].IsCurrentState<States.Player.Tackle>() 
					&& !team.Players[i].IsCurrentState<Stumble>()
					&& Vector3.Distance(team.Players[i].Position, Position) >= minPassDistance)
				{
					// Calculate the distance to this player
					distanceToReceiver										= Vector3.Distance(this.Position, this.Team.Players[i].Position);

					// if distance to player is within the short pass range
					if(distanceToReceiver <= GameManager.Instance.MatchParameters.shortPassDistanceRange)
					{
						// Asks for the power that makes the ball arrive with ballArriveVelocity,
						// and passes the player's kick force as the fourth argument.
						power 												= Ball.Instance.FindPower(Ball.Instance.Position, team.Players[i].Position, GameManager.Instance.MatchParameters.ballArriveVelocity, this.power * GameManager.Instance.MatchParameters.ballKickForce);
						time 												= Ball.Instance.TimeToCoverDistance(Ball.Instance.Position, team.Players[i].Position, power);

						// A non-positive travel time drops this receiver without testing any
						// target points.
						if(time > 0)
						{
							// The radius is half the distance the receiver could run at normal
							// speed during the flight. For example, a 2 s flight at speed 5 gives
							// 10, then 5.
							float interceptRadius 							= time * GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
							interceptRadius 								*= 0.5f;

							List<Vector3> tangentPointList 					= new List<Vector3>();
							Vector3 p1 = Vector3.zero, p2 = Vector3.zero;
							// The receiver's own spot is always a candidate. The two tangent
							// points from this player to the intercept circle are added only when
							// passes are not limited to straight ahead.
							tangentPointList.Add(team.Players[i].Position);

							if(Utilities.GetTangentPoints(team.Players[i].Position, interceptRadius, Position, ref p1, ref p2)) // if there are tangent points
							{
								if(!onlyPassDirectlyInFrontOfMe)
								{
									tangentPointList.Add(p1);
									tangentPointList.Add(p2);
								}
							}

							for(int t = 0; t < tangentPointList.Count; t++)
							{
								if(onlyPassDirectlyInFrontOfMe)
								{
									// Targets whose dot product with direction is below 0.3,
									// measured from the ball, are skipped; direction is used as
									// given, not normalized here.
									if(Vector3.Dot(direction, (tangentPointList[t] - Ball.Instance.Position).normalized) < 0.3f)
                                        continue;
								}
								// Easy measures only the z gap to the goal, hard uses the full
								// distance, and normal picks one of the two at random for each
								// candidate.
								switch(Stadium.Instance.Difficulty)
								{
								case Difficulty.easy: 
									distanceToGoal 							= Mathf.Abs(tangentPointList[t].z - team.Opponents.Goal.transform.position.z);
									break;

								case Difficulty.normal:
									if(UnityEngine.Random.value <= 0.5f)
									{
										distanceToGoal 						= Mathf.Abs(tangentPointList[t].z - team.Opponents.Goal.transform.position.z);
									}else
									{
										distanceToGoal 						= Vector3.Distance(tangentPointList[t], team.Opponents.Goal.transform.position);
									}
									break;

								case Difficulty.hard:
									distanceToGoal 							= Vector3.Distance(tangentPointList[t], team.Opponents.Goal.transform.position);
									break;
								}

								// A candidate must be safe from all opponents, inside the area and
								// nearer the goal than the best so far. Because later finds
								// overwrite ballKickData, the last write is the best one.
								if(team.IsPassSafeFromAllOpponents(Ball.Instance.Position, tangentPointList[t], this, power) && Stadium.Instance.InsideArea(tangentPointList[t]) && distanceToGoal < closestDistToGoalSoFar)
								{
									isPassSafe = true;
									closestDistToGoalSoFar = distanceToGoal;
									ballKickData.power = power;
									ballKickData.ballKickType = BallKickType.shortBall;
									ballKickData.destination = tangentPointList[t];
									ballKickData.receiver = team.Players[i];
									ballKickData.time = time;
								}
							}
						}
					}else
					{
						if(onlyPassDirectlyInFrontOfMe)
						{
							if(Vector3.Dot(direction, (Team.Players[i].Position - Ball.Instance.Position).normalized) < 0.3f)
                                continue;
						}
						// Check ive got the power to kick and then check if any opponents are within the safety distance
						if(distanceToReceiver <= this.power * GameManager.Instance.MatchParameters.ballKickForce)
						{
							// Uses the normal difficulty's squared safety radius whatever the
							// current difficulty is.
							if(!Team.Players[i].IsOpponentWithinRadius(GameManager.Instance.MatchParameters.minSafetyDistancesSq.normal))
							{
								distanceToGoal 										= Vector3.Distance(Team.Players[i].Position, team.Opponents.Goal.transform.position);

								if(distanceToGoal < closestDistToGoalSoFar)
								{
									isPassSafe 										= true;
									closestDistToGoalSoFar 							= distanceToGoal;
									ballKickData.ballKickType 						= BallKickType.longBall;
									ballKickData.power =  this.power * GameManager.Instance.MatchParameters.ballKickForce;
									ballKickData.destination 						= Team.Players[i].Position;
									ballKickData.receiver = team.Players[i];
									// For example, 30 units with a scale factor of 2 and an arrive
									// velocity of 10 gives 1.5.
									ballKickData.time = distanceToReceiver / (GameManager.Instance.MatchParameters.longBallVelocityScaleFactor * GameManager.Instance.MatchParameters.ballArriveVelocity);
								}
							}
						}
					}
				}
			}

			// When this is false, ballKickData is unchanged and still holds whatever an earlier
			// call left there.
			return isPassSafe;
		}

		/// <summary>
		/// Tries one to five random targets on the goal's line and takes the first one whose shot
		/// is safe from all opponents, storing it in a new ballKickData. It returns false at or
		/// beyond maxShootDistance.
		/// </summary>
		public bool CanScore()
		{
			if(Vector3.Distance(Position, Team.Opponents.Goal.Position) >= GameManager.Instance.MatchParameters.maxShootDistance)
			{
				return false;
			}

			Vector3 shootTarget								= this.Team.Opponents.Goal.Position;
			// The int overload excludes the upper bound, so this yields 1 to 5 attempts.
			float numAttempts 								= UnityEngine.Random.Range(1, 6);

			for(int i = 0; i < numAttempts; i++)
			{
				// The x value is reset to 0 each attempt, not to the goal's x, so the target lies
				// within 3 units either side of x = 0 at the goal's y and z.
				shootTarget.x 								= 0f;

				if(UnityEngine.Random.value <= 0.5f)
				{
					shootTarget.x 							+= Vector3.right.x * UnityEngine.Random.Range(0f, 3f);
				}else
				{
					shootTarget.x 							+= Vector3.left.x * UnityEngine.Random.Range(0f, 3f);
				}

				float power 								= Ball.Instance.FindPower(Ball.Instance.Position, shootTarget, GameManager.Instance.MatchParameters.shotArriveVelocityMultiplier * GameManager.Instance.MatchParameters.ballArriveVelocity); // returns the power required to kick ball with specified velocity

				float time 									= Ball.Instance.TimeToCoverDistance(Ball.Instance.Position, shootTarget, power);

				if(time > 0)
				{
					if(team.IsPassSafeFromAllOpponents(Ball.Instance.Position, shootTarget, this, power))
					{
						ballKickData 						= new KickData();
						ballKickData.destination 			= shootTarget;
						ballKickData.power 					= power;
						ballKickData.receiver 				= team.Opponents.Players.Find(x => x.matchRole == Role.gk);

						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Where and FirstOrDefault stop at the first teammate for whom CanScore succeeds. This
		/// player and the keeper are included, and only the player found gets a new ballKickData.
		/// </summary>
		public Player FindPlayerWhoCanScore()
		{
			return Team.Players.Where(x => x.CanScore()).FirstOrDefault();
		}

		/// <summary>
		/// Draws indices 0 to 10 again and again until it finds a teammate who is not this player,
		/// not the keeper, and strictly between minRange and maxRange away. Team.Players must
		/// therefore hold at least 11 entries.
		/// </summary>
		public Player FindRandomPlayer(float minRange, float maxRange)
		{
			Player player					= null;

			do
			{
				int id						= UnityEngine.Random.Range(0,11);
				player						= Team.Players[id];
			}while(player == this || player.matchRole == Role.gk || (Vector3.Distance(this.Position, player.Position) <= minRange || Vector3.Distance(this.Position, player.Position) >= maxRange));

			return player;
		}

		/// <summary>
		/// Picks a single random target like CanScore, with 1.5 times the arrive velocity, and
		/// stores it without an opponent check. It returns true whenever the player is inside
		/// maxShootDistance.
		/// </summary>
		public bool FindRandomShot()
		{
			if(Vector3.Distance(Position, Team.Opponents.Goal.Position) >= GameManager.Instance.MatchParameters.maxShootDistance)
			{
				return false;
			}

			Vector3 shootTarget								= this.Team.Opponents.Goal.Position;
			float numAttempts 								= UnityEngine.Random.Range(1, 6);

			shootTarget.x 									= 0f;

			if(UnityEngine.Random.value <= 0.5f)
			{
				shootTarget.x 								+= Vector3.right.x * UnityEngine.Random.Range(0f, 3f);
			}else
			{
				shootTarget.x 								+= Vector3.left.x * UnityEngine.Random.Range(0f, 3f);
			}

			float power 									= Ball.Instance.FindPower(Ball.Instance.Position, shootTarget, 1.5f * GameManager.Instance.MatchParameters.ballArriveVelocity); // returns the power required to kick ball with specified velocity

			float time 										= Ball.Instance.TimeToCoverDistance(Ball.Instance.Position, shootTarget, power);

			ballKickData 									= new KickData();
			ballKickData.destination 						= shootTarget;
			ballKickData.power 								= power;
			ballKickData.receiver 							= team.Opponents.Players.Find(x => x.matchRole == Role.gk);

			return true;
		}

		public void FindSupportingPlayerForAttack()
		{
			// Picks the teammate nearest this player, leaving out self, the keeper and stumbling
			// players. It changes that teammate's state only if it is not already supporting, so
			// the state is not restarted.
			Player bestSupportPlayer							= Team.Players.OrderBy(x => Vector3.Distance(x.Position, Position)).ToList().Where(x => x != this && x.matchRole != Role.gk && !x.IsCurrentState<Stumble>()).FirstOrDefault();

			if(bestSupportPlayer != null)
			{
				if(bestSupportPlayer.IsCurrentState<SupportControllingPlayer>() == false)
				{
					bestSupportPlayer.ChangeState<SupportControllingPlayer>();
				}
			}
		}

		public void FindSupportingPlayerForChasingPlayer()
		{
			// Picks the teammate nearest the ball who is on the ball's own-goal side (positive
			// dot) and is neither stumbling nor restarting play.
			Player bestSupportPlayer							= Team.Players.OrderBy(x => Vector3.Distance(x.Position, Ball.Instance.Position)).ToList().Where(x => x != this && x.matchRole != Role.gk && Vector3.Dot((Team.Goal.Position - Ball.Instance.Position).normalized, (x.Position - Ball.Instance.Position).normalized) > 0f && !x.IsCurrentState<Stumble>() && !x.IsCurrentState<PutBallBackIntoPlay>()).FirstOrDefault();

			if(bestSupportPlayer != null)
			{
				if(bestSupportPlayer.IsCurrentState<SupportChasingPlayer>() == false)
				{
					bestSupportPlayer.ChangeState<SupportChasingPlayer>();
				}
			}
		}

		/// <summary>
		/// Easy always uses normal speed, hard always uses sprintSpeed, and normal flips a coin
		/// each call.
		/// </summary>
		public void DetermineMoveSpeed()
		{
			switch(Stadium.Instance.Difficulty)
			{
			case Difficulty.easy: 
				SteeringBehavioursController.MaxSpeed 			= GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
				break;

			case Difficulty.normal:
				if(UnityEngine.Random.value <= 0.5f)
				{
					SteeringBehavioursController.MaxSpeed 		= GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
				}else
				{
					SteeringBehavioursController.MaxSpeed 		= SprintSpeed;
				}
				break;

			case Difficulty.hard:
				SteeringBehavioursController.MaxSpeed 			= SprintSpeed;
				break;
			}
		}

		/// <summary>
		/// Easy always allows it, normal allows it half the time, and hard or any other difficulty
		/// never does.
		/// </summary>
		public bool DetermineIfIcanPassToPlayerInfronOfMe()
		{
			switch(Stadium.Instance.Difficulty)
			{
			case Difficulty.easy:
				return true;

			case Difficulty.normal:
				if(UnityEngine.Random.value <= 0.5f)
				{
					return true;
				}
				return false;

			default:
				return false;
			}
		}

		/// <summary>
		/// Scores each hot spot within maxDistanceFromHomePosition of the player's current
		/// position. It adds 1 if the spot is at least minPassDistance away, 2 if no teammate is
		/// near it, 1 if the ball can be passed there safely, a forward bonus, and 3 if a shot from
		/// there is safe. The first spot with the highest score wins.
		/// </summary>
		public Vector3 FindSupportSpotForAttackingPlayer()
		{
			float 					best 				= 0f;
			List<GameObject> 		targets 			= new List<GameObject>();
			Vector3 				bestSupportPosition = HomePosition;

			best 		= 0f;

			targets.Clear();

			for(int i = 0; i < team.HotSpotsRoot.childCount; i++) // search through all hotSpots to find best
			{
				if(Vector3.Distance(this.Position, team.HotSpotsRoot.GetChild(i).transform.position) <= GameManager.Instance.MatchParameters.maxDistanceFromHomePosition)
				{
					float score 									= 0f;

					// test to see if the hot spot is away or near this player
					if(Vector3.Distance(team.HotSpotsRoot.GetChild(i).position, this.Position) >= GameManager.Instance.MatchParameters.minPassDistance)
					{
						score 			+= 1f;
					}

					// The lambda reads i on each call, which is safe here because FindAll runs at
					// once inside this iteration.
					if(this.Team.Players.FindAll(x => x != this && Vector3.Distance(team.HotSpotsRoot.GetChild(i).position, x.Position) <= GameManager.Instance.MatchParameters.minPassDistance).Count == 0)
					{
						score 			+= 2f;
					}

					// check to see if player can make the pass
					if(this.Team.IsPassSafeFromAllOpponents(Ball.Instance.transform.position, team.HotSpotsRoot.GetChild(i).position, this, power * GameManager.Instance.MatchParameters.ballKickForce))
					{
						score 			+= 1f;
					}

					// test to see if the hot spot is more forward than the players current position
					if(Vector3.Distance(team.HotSpotsRoot.GetChild(i).position, team.Opponents.Goal.Position) < Vector3.Distance(Ball.Instance.Position, team.Opponents.Goal.Position))
					{
						// The bonus grows as the ball nears the opponent goal. For example, goals
						// 100 apart with the ball 50 from the opponent goal add 2.
						score 			+= 1.0f * (Vector3.Distance(team.Opponents.Goal.Position, team.Goal.Position) / Vector3.Distance(team.Opponents.Goal.Position, Ball.Instance.Position));
					}

					// The power is worked out for a shot from the ball's current position and
					// reused to judge the shot from the spot.
					float shotPower 								= Ball.Instance.FindPower(Ball.Instance.Position, team.Opponents.Goal.Position, GameManager.Instance.MatchParameters.ballArriveVelocity * GameManager.Instance.MatchParameters.shotArriveVelocityMultiplier, GameManager.Instance.MatchParameters.ballKickForce * this.power);

					// test if the point is a spot with a good shot at goal
					if(this.Team.IsPassSafeFromAllOpponents(team.HotSpotsRoot.GetChild(i).position, team.Opponents.Goal.Position, this, shotPower))
					{
						score 			+= 3f;
					}

					// if this hot spot has the highest score so far, store it
					if(best < score)
					{
						best 								= score;
						bestSupportPosition 				= team.HotSpotsRoot.GetChild(i).position;
					}
				}
			}

			return bestSupportPosition;
		}

		public Vector3 FindSupportSpotForChasingPlayer()
		{
			Vector3 toGoal = Team.Goal.Position - Ball.Instance.Position;

			// Places the target playerContainDistance from the ball along the line toward this
			// team's goal.
			Vector3 targetPosition = Ball.Instance.Position + (toGoal.normalized * GameManager.Instance.MatchParameters.playerContainDistance);

			return targetPosition;
		}

		public Vector3 GetRearInterPoseTarget()
		{
			// Returns a point on this team's goal line at y = 0, one third of the way in x from
			// the goal to the ball. For example, goal x 0 and ball x 9 give x 3.
			float xOffset 				= Ball.Instance.Position.x - team.Goal.Position.x;
			float xPoint 					= team.Goal.Position.x + (xOffset / 3f);

			float zPosition 				= team.Goal.Position.z;

			return new Vector3(xPoint, 0f, zPosition);
		}

		public bool IsAheadOfAttacker()
		{
			// Compares only z distances to the opponent goal. team.ControllingPlayer must be set.
			return Mathf.Abs(Position.z - team.Opponents.Goal.Position.z) < Mathf.Abs(team.ControllingPlayer.SteeringBehavioursController.Position.z - team.Opponents.Goal.Position.z);
		}

		public bool IsAThreat()
		{
			if(tagged) return false;

			if(IsCurrentState<Stumble>()) return false;

			// True when the player is further forward than the ball carrier and reachable by a
			// safe pass, or when CanScore succeeds, which may replace ballKickData.
			if((IsAheadOfAttacker() && team.IsPassSafeFromAllOpponents(Ball.Instance.Position, Position, team.ControllingPlayer, power * GameManager.Instance.MatchParameters.ballKickForce)) || CanScore())
			{
				return true;
			}
			return false;
		}

		public bool IsOpponentWithinRadius(float radius)
		{
			// The radius is compared with squared distances, so callers pass a squared value.
			// Exactly eleven opponents are indexed.
			for(int i = 0; i < 11; i++)
			{
				if(Vector3.SqrMagnitude(Position - team.Opponents.Players[i].Position) <= radius)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsStillAThreat()
		{
			// Same test as IsAThreat, except the tagged flag is not checked.
			if(IsCurrentState<Stumble>()) return false;

			if((IsAheadOfAttacker() && team.IsPassSafeFromAllOpponents(Ball.Instance.Position, Position, team.ControllingPlayer, power * GameManager.Instance.MatchParameters.ballKickForce)) || CanScore())
			{
				return true;
			}
			return false;
		}

		public bool IsThreatened()
		{
			// A difficulty outside the three tiers leaves the radius at 0.
			float minPassingDistanceSq 						= 0f;

			switch(Stadium.Instance.Difficulty)
			{
			case Difficulty.easy:
				minPassingDistanceSq 						= GameManager.Instance.MatchParameters.minSafetyDistancesSq.easy;
				break;

			case Difficulty.normal:
				minPassingDistanceSq 						= GameManager.Instance.MatchParameters.minSafetyDistancesSq.normal;
				break;
			}

			switch(Stadium.Instance.Difficulty)
			{
			case Difficulty.hard:
				minPassingDistanceSq 						= GameManager.Instance.MatchParameters.minSafetyDistancesSq.hard;
				break;
			}

			for(int i = 0; i < team.Opponents.Players.Count; i++)
			{
				// Opponents in front are tested against the squared safety radius. Those behind
				// are tested against the plain ballTackleDistance.
				if(PositionInFrontOfPlayer(Team.Opponents.Players[i].SteeringBehavioursController.Position))
				{
					if(Vector3.SqrMagnitude(Team.Opponents.Players[i].SteeringBehavioursController.Position - this.SteeringBehavioursController.Position) <= minPassingDistanceSq)
					{
						return true;
					}
				}else
				{
					if(Vector3.Distance(Team.Opponents.Players[i].SteeringBehavioursController.Position, this.SteeringBehavioursController.Position) <= GameManager.Instance.MatchParameters.ballTackleDistance)
					{
						return true;
					}
				}
			}
			return false;
		}

		public void PlaceBallInFrontOfPlayer()
		{
			// Sets the ball ballControlDist ahead along this object's forward axis, starting from
			// the steering position.
			Ball.Instance.Position					= this.SteeringBehavioursController.Position + this.transform.forward * GameManager.Instance.MatchParameters.ballControlDist;
		}

		public bool PositionInFrontOfPlayer(Vector3 pos)
		{
			// Strictly positive, so a point exactly beside the player, or at the player's own
			// position, counts as not in front.
			if(Vector3.Dot((pos - SteeringBehavioursController.Position).normalized, transform.forward) > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reapplies a player record as Init does, but leaves role, team, formation, arrow and icon
		/// unchanged and starts no coroutine. The gloves follow the current matchRole.
		/// </summary>
		public void RefreshData(Managers.DataManager.Player data)
		{
			_name 																= data.name;
			surname 															= data.surname;
			jearsyname 															= data.jearsyname;
			acceleration 														= data.acceleration;
			accuracy 															= data.accuracy;
			energy 																= data.energy;
			id 																	= data.id;
			kitNumber 															= data.kitNumber;
			rating 																= data.rating;
			power 																= data.power;
			foot 																= data.foot;
			// The force was scaled by the old speed rating; it is scaled by the new one instead.
			steeringBehavioursController.SteeringForce 							*= data.speed / speed;
			speed 																= data.speed;
			stamina 															= data.stamina;
			tackling 															= data.tackling;
			float range															= Managers.GameManager.Instance.MatchParameters.playerMoveFastSpeed - Managers.GameManager.Instance.MatchParameters.playerMoveNormalSpeed;
			sprintSpeed															= Managers.GameManager.Instance.MatchParameters.playerMoveNormalSpeed + (range * speed);
			bootsMesh.material.mainTexture										= Resources.Load("Boots/" + data.boot.ToString()) as Texture;
			skinMesh.material.mainTexture										= Resources.Load("Skins/" + data.skin.ToString()) as Texture;

			if(matchRole == Role.gk)
			{
				gloves.enabled 													= true;
			}else
			{
				gloves.enabled 													= false;
			}

			switch(data.hair)
			{
			case Hair.none:
				longHairMesh.enabled											= false;
				shotHairMesh.enabled											= false;
				break;

			case Hair.shortHair:
				longHairMesh.enabled											= false;
				shotHairMesh.enabled											= true;
				break;

			case Hair.longHair:
				longHairMesh.enabled											= true;
				shotHairMesh.enabled											= false;
				break;
			}

			switch(data.kitTuck)
			{
			case KitTuck.tucked:
				jeasryTuckedMesh.enabled										= true;
				jeasryUnTuckedMesh.enabled 										= false;
				break;

			case KitTuck.untucked:
				jeasryTuckedMesh.enabled										= false;
				jeasryUnTuckedMesh.enabled 										= true;
				break;
			}

			switch(data.socks)
			{
			case Socks.longSocks:
				socksLongMesh.enabled 											= true;
				socksNormalMesh.enabled											= false;
				socksShortMesh.enabled											= false;
				break;

			case Socks.shortSocks:
				socksLongMesh.enabled											= false;
				socksNormalMesh.enabled											= false;
				socksShortMesh.enabled											= true;
				break;

			case Socks.normalSocks:
				socksLongMesh.enabled 											= false;
				socksNormalMesh.enabled											= true;
				socksShortMesh.enabled											= false;
				break;
			}

			// Restarts the controller with normal top speed, so any sprint setting from
			// DetermineMoveSpeed is dropped until it is called again.
			steeringBehavioursController.Init(Managers.GameManager.Instance.MatchParameters.playerMoveNormalSpeed, Managers.GameManager.Instance.MatchParameters.playerSeperationDistance);

			switch(Stadium.Instance.Difficulty)
			{
			case Difficulty.easy: 
				aiUpdateFrequency													= Managers.GameManager.Instance.AiUpdateFrequencies.easyAIupdateFrequency;
				break;

			case Difficulty.normal:
				aiUpdateFrequency													= Managers.GameManager.Instance.AiUpdateFrequencies.normalAIupdateFrequency;
				break;

			case Difficulty.hard:
				aiUpdateFrequency													= Managers.GameManager.Instance.AiUpdateFrequencies.hardAIupdateFrequency;
				break;
			}

			switch(Stadium.Instance.Difficulty)
			{
			case Difficulty.easy: 
				steeringBehavioursController.CollisionAvoidanceForce				= Managers.GameManager.Instance.MatchParameters.collisionAvoidanceForces.easy;
				steeringBehavioursController.LookAheadSq						= Managers.GameManager.Instance.MatchParameters.lookAheadDistances.easy;
				break;

			case Difficulty.normal:
				steeringBehavioursController.CollisionAvoidanceForce				= Managers.GameManager.Instance.MatchParameters.collisionAvoidanceForces.normal;
				steeringBehavioursController.LookAheadSq						= Managers.GameManager.Instance.MatchParameters.lookAheadDistances.normal;
				break;

			case Difficulty.hard:
				steeringBehavioursController.CollisionAvoidanceForce				= Managers.GameManager.Instance.MatchParameters.collisionAvoidanceForces.hard;
				steeringBehavioursController.LookAheadSq						= Managers.GameManager.Instance.MatchParameters.lookAheadDistances.hard;
				break;
			}
		}

		public void Stumble(Others.Enums.Tackle tackle)
		{
		}
		
		/// <summary>
		/// Marks the player so that IsAThreat reports false until UnTag or the Tagged setter clears
		/// the flag.
		/// </summary>
		public void Tag()
		{
			tagged 							= true;
		}

		public void UnTag()
		{
			tagged 							= false;
		}

		/// <summary>
		/// Reads and writes the steering controller's position, so moving the player through this
		/// property goes through the controller.
		/// </summary>
		public Vector3 Position
		{
			get
			{
				return steeringBehavioursController.Position;
			}
			set
			{
				steeringBehavioursController.Position = value;
			}
		}

		public SteeringBehavioursController SteeringBehavioursController
		{
			get{return steeringBehavioursController;}
			set{steeringBehavioursController = value;}
		}

		public Vector3 HomePosition
		{
			get{return homePosition;}
			set{homePosition = value;}
		}

		/// <summary>
		/// Callers read this after CanPass, CanScore or FindRandomShot return true to get the
		/// chosen kick.
		/// </summary>
		public KickData BallKickData
		{
			get{return ballKickData;}
			set{ballKickData = value;}
		}

		public float SprintSpeed
		{
			get{return sprintSpeed;}
			set{sprintSpeed = value;}
		}

		public Team Team
		{
			get{return team;}
			set{team = value;}
		}

		public Positions FormationPositions
		{
			get{return formationPositions;}
			set{formationPositions = value;}
		}

		/// <summary>
		/// Uses the same flag that Tag and UnTag change.
		/// </summary>
		public bool Tagged
		{
			get{return tagged;}
			set{tagged = value;}
		}

		public Decision Decision
		{
			get{return decision;}
			set{decision = value;}
		}

		public Player ManToMark
		{
			get{return manToMark;}
			set{manToMark = value;}
		}

		public AnimationController AnimController
		{
			get{return animController;}
			set{animController = value;}
		}

		public Others.Enums.Tackle Tackle
		{
			get{return tackle;}
			set{tackle = value;}
		}

		public Transform UserControlledIconRoot
		{
			get{return userControlledIconRoot;}
			set{userControlledIconRoot = value;}
		}
	}
}
