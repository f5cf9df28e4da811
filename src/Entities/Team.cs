using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ByTheTale.StateMachine;
using Managers;
using Others;
using Others.Enums;
using UnityEngine;

namespace Entities {
	/// <summary>
	/// One side of the match: its players, formation, tactics and statistics. The team states
	/// (States.Team) move the formation and hand out marking and chasing to the players.
	/// </summary>
	public class Team : MachineBehaviour
	{
		[Header("Scene")]
		[SerializeField] Goal 						goal;
		[SerializeField] Transform 					formationRoot;
		[SerializeField] Transform 					hotSpotsRoot;
		[SerializeField] Transform 					kickOffPosition;
		[SerializeField] Team 						opponents;
		[SerializeField] Side 						side;

		string 										teamName;
		string 										shortName;
		Sprite 										logo;
		Attack 										attack;
		Defence 									defence;
		ControllingDevice 							controllingDevice;
		int 										deviceID;
		bool 										isUserControlled;
		bool 										hasKickOff;
		int 										scores;
		int 										shots;
		int 										cornerKicks;
		int 										throwIns;
		float 										ballPossession;
		float 										aiUpdateFrequency;
		Formation 									formation;
		List<Player> 								players = new List<Player>();
		List<DataManager.Player> 					substitutes = new List<DataManager.Player>();
		Player 										controllingPlayer;
		Player 										receivingPlayer;
		Player 										supportingPlayer;
		Player 										closestPlayerToBall;
		GoalKickCornerKickTrigger 					triggeredCornerKickGoalKickTrigger;
		ThrowInTrigger 								triggeredThrowInTrigger;

		public override void AddStates ()
		{
			AddState<States.Team.Attack> ();
			AddState<States.Team.AttackCornerKick> ();
			AddState<States.Team.AttackGoalKick> ();
			AddState<States.Team.AttackThrowIn> ();
			AddState<States.Team.Celebrate> ();
			AddState<States.Team.Defend> ();
			AddState<States.Team.DefendCornerKick> ();
			AddState<States.Team.DefendGoalKick> ();
			AddState<States.Team.DefendThrowIn> ();
			AddState<States.Team.Load> ();
			AddState<States.Team.PrepareForKickOff> ();
			AddState<States.Team.Weep> ();

			SetInitialState<States.Team.Load> ();
		}

		/// <summary>
		/// Sets the team up from the user bound to its side: the selected team's data, its
		/// formation under FormationRoot, its first eleven (the first 11 of the squad) and the rest
		/// as substitutes. Then starts the throttled AI tick.
		/// </summary>
		public void Init(UserController user)
		{
			DataManager.Team data 									= DataManager.Instance.Countries[user.selectedCountry].competitions[user.selectedCompetition].teams[user.selectedTeam];

			teamName 												= data.name;
			shortName 												= data.shortName;
			logo 													= Resources.Load<Sprite>(data.logo);
			attack 													= data.attack;
			defence 												= data.defence;

			isUserControlled 										= user.isControllingTeam;
			controllingDevice 										= user.controllingDevice;
			deviceID 												= user.deviceID;
			side 													= user.side;
			opponents 												= Stadium.Instance.HomeTeam == this ? Stadium.Instance.AwayTeam : Stadium.Instance.HomeTeam;

			// Placed at zero with the team's rotation, as the pause menu's formation change does,
			// so a team turned 180 degrees gets a mirrored formation.
			formation 												= Instantiate<Formation>(FormationManager.Instance.GetFormation(data.formation), Vector3.zero, transform.rotation, formationRoot);

			// Player i takes child i of the kick-off root; its role is that child's name.
			for(int i = 0; i < 11; i++)
			{
				Transform kickOff 									= formation.kickOffRoot.GetChild(i);
				Player.Positions positions 							= new Player.Positions();
				positions.Init(formation.cornerKickRoot.Find("Attacking").GetChild(i),
				               formation.cornerKickRoot.Find("Defending").GetChild(i),
				               FindInGamePosition(kickOff.name),
				               kickOff);

				Player player 										= Instantiate<Player>(GameManager.Instance.PlayerPrefab, kickOff.position, kickOff.rotation, transform);
				player.Init((Role)Enum.Parse(typeof(Role), kickOff.name.ToLower()), positions, this, data.players[i]);
				players.Add(player);
			}

			substitutes 											= data.players.GetRange(11, data.players.Count - 11);

			switch(Stadium.Instance.Difficulty)
			{
			case Difficulty.easy:
				aiUpdateFrequency									= GameManager.Instance.AiUpdateFrequencies.easyAIupdateFrequency;
				break;

			case Difficulty.normal:
				aiUpdateFrequency									= GameManager.Instance.AiUpdateFrequencies.normalAIupdateFrequency;
				break;

			case Difficulty.hard:
				aiUpdateFrequency									= GameManager.Instance.AiUpdateFrequencies.hardAIupdateFrequency;
				break;
			}

			StartCoroutine("CustomUpdate");
		}

		/// <summary>
		/// The in-game anchor of a role: looked up in inGameRoot, then the defender, midfielder and
		/// attacker roots, as the pause menu's formation change does.
		/// </summary>
		Transform FindInGamePosition(string roleName)
		{
			if(formation.inGameRoot.Find(roleName) != null)
				return formation.inGameRoot.Find(roleName);

			if(formation.defendersRootRegionsRoot.Find(roleName) != null)
				return formation.defendersRootRegionsRoot.Find(roleName);

			if(formation.midfieldersRootRegionsRoot.Find(roleName) != null)
				return formation.midfieldersRootRegionsRoot.Find(roleName);

			return formation.attackersRoot.Find(roleName);
		}

		public IEnumerator CustomUpdate()
		{
			while(true)
			{
				// The team states work in CustomExecute, once every aiUpdateFrequency seconds.
				yield return new WaitForSeconds(aiUpdateFrequency);
				Custom();
			}
		}

		public bool InControl()
		{
			return controllingPlayer != null;
		}

		/// <summary>
		/// Makes player the controlling one. The opponents lose control, and any pass they had on
		/// its way is no longer theirs to receive.
		/// </summary>
		public void SetInControl(Player player)
		{
			controllingPlayer 										= player;
			opponents.ControllingPlayer 							= null;
			opponents.ReceivingPlayer 								= null;
		}

		public bool AllPlayersAtTarget()
		{
			return players.TrueForAll(x => x.AtTarget());
		}

		/// <summary>
		/// The nearest outfield player to the ball who is on his feet. The keeper is left out: he
		/// comes for the ball from TendGoal when he is nearer than this player.
		/// </summary>
		public void CalculateClosestPlayerToBall()
		{
			float closestSoFar 										= float.MaxValue;

			for(int i = 0; i < players.Count; i++)
			{
				if(players[i].matchRole == Role.gk || players[i].IsCurrentState<States.Player.Stumble>())
					continue;

				float distance 										= Vector3.SqrMagnitude(players[i].Position - Ball.Instance.Position);

				if(distance < closestSoFar)
				{
					closestSoFar 									= distance;
					closestPlayerToBall 							= players[i];
				}
			}
		}

		/// <summary>
		/// Players standing or walking home (Idle, ReturnToHomePosition) steer to their current
		/// HomePosition, so they follow the formation as it moves.
		/// </summary>
		public void UpdateTargetsOfWaitingPlayers()
		{
			players.ForEach(x =>
			{
				if(x.IsCurrentState<States.Player.Idle>() || x.IsCurrentState<States.Player.ReturnToHomePosition>())
					x.SteeringBehavioursController.SteeringTarget = x.HomePosition;
			});
		}

		/// <summary>
		/// Each opponent that is a threat (IsAThreat) and not yet marked gets the nearest free
		/// outfield player of this team as marker (ManToMark, then PickOutMan). Threats are measured
		/// against the opponents' ball carrier, so nothing is done while they have none.
		/// </summary>
		public void FindThreateningPlayers()
		{
			if(!opponents.InControl())
				return;

			for(int i = 0; i < opponents.Players.Count; i++)
			{
				Player opponent 									= opponents.Players[i];

				if(opponent == opponents.ControllingPlayer || players.Exists(x => x.ManToMark == opponent) || !opponent.IsAThreat())
					continue;

				Player marker 										= players.Where(x => x.matchRole != Role.gk
				                                    				            && x != closestPlayerToBall
				                                    				            && x.ManToMark == null
				                                    				            && (x.IsCurrentState<States.Player.Idle>() || x.IsCurrentState<States.Player.ReturnToHomePosition>()))
				                                    				 .OrderBy(x => Vector3.SqrMagnitude(x.Position - opponent.Position))
				                                    				 .FirstOrDefault();

				if(marker != null)
				{
					marker.ManToMark 								= opponent;
					marker.ChangeState<States.Player.PickOutMan>();
				}
			}
		}

		/// <summary>
		/// True when no opponent can get to a ball kicked from from to to with the given power. The
		/// callers pass the kicking player as passer; the check rests on the ball's path alone.
		/// </summary>
		public bool IsPassSafeFromAllOpponents(Vector3 from, Vector3 to, Player passer, float power)
		{
			for(int i = 0; i < opponents.Players.Count; i++)
			{
				if(!IsPassSafeFromOpponent(from, to, opponents.Players[i], power))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Measured on the ground plane. An opponent behind the kicker or beyond the target is
		/// safe: the ball reaches the target before it gets to him. Otherwise he must not reach
		/// the point of the path nearest to him, running at normal speed for as long as the ball
		/// takes to get there, to within tackle distance.
		/// </summary>
		bool IsPassSafeFromOpponent(Vector3 from, Vector3 to, Player opponent, float power)
		{
			Vector3 toTarget 										= to - from;
			Vector3 toOpponent 										= opponent.Position - from;
			toTarget.y 												= 0f;
			toOpponent.y 											= 0f;

			Vector3 direction 										= toTarget.normalized;
			float along 											= Vector3.Dot(toOpponent, direction);

			if(along < 0f || along > toTarget.magnitude)
				return true;

			// A ball that stops before it gets there is his to pick up.
			float time 												= Ball.Instance.TimeToCoverDistance(from, from + direction * along, power);

			if(time < 0f)
				return false;

			float reach 											= GameManager.Instance.MatchParameters.playerMoveNormalSpeed * time + GameManager.Instance.MatchParameters.ballTackleDistance;

			return (toOpponent - direction * along).magnitude >= reach;
		}

		/// <summary>
		/// Turns a formation line's band, given as distances out from the goal along its forward,
		/// into world z values with min below max. The band is ordered from the goal's forward, so
		/// it holds for either side the goal is on.
		/// </summary>
		public void CalculateFormationZValues(float minDistance, float maxDistance, ref float min, ref float max, Vector3 goalPosition, Vector3 goalForward, Side side)
		{
			float nearZ 											= goalPosition.z + goalForward.z * minDistance;
			float farZ 												= goalPosition.z + goalForward.z * maxDistance;

			min 													= Mathf.Min(nearZ, farZ);
			max 													= Mathf.Max(nearZ, farZ);
		}

		/// <summary>
		/// The point distance along forward from anchor, with z kept inside [min, max].
		/// </summary>
		public Vector3 CalculatePositionZValue(float distance, float min, float max, Vector3 anchor, Vector3 forward)
		{
			return new Vector3(0f, 0f, Mathf.Clamp(CalculateFormationDisplacementZValue(distance, anchor, forward), min, max));
		}

		/// <summary>
		/// The z of the point distance along forward from anchor.
		/// </summary>
		public float CalculateFormationDisplacementZValue(float distance, Vector3 anchor, Vector3 forward)
		{
			return anchor.z + forward.z * distance;
		}

		public string Name
		{
			get{return teamName;}
			set{teamName = value;}
		}

		public string ShortName
		{
			get{return shortName;}
			set{shortName = value;}
		}

		public Sprite Logo
		{
			get{return logo;}
			set{logo = value;}
		}

		public Side Side
		{
			get{return side;}
			set{side = value;}
		}

		public Attack Attack
		{
			get{return attack;}
			set{attack = value;}
		}

		public Defence Defence
		{
			get{return defence;}
			set{defence = value;}
		}

		public ControllingDevice ControllingDevice
		{
			get{return controllingDevice;}
			set{controllingDevice = value;}
		}

		public int DeviceID
		{
			get{return deviceID;}
			set{deviceID = value;}
		}

		public bool IsUserControlled
		{
			get{return isUserControlled;}
			set{isUserControlled = value;}
		}

		public bool HasKickOff
		{
			get{return hasKickOff;}
			set{hasKickOff = value;}
		}

		public int Scores
		{
			get{return scores;}
			set{scores = value;}
		}

		public int Shots
		{
			get{return shots;}
			set{shots = value;}
		}

		public int CornerKicks
		{
			get{return cornerKicks;}
			set{cornerKicks = value;}
		}

		public int ThrowIns
		{
			get{return throwIns;}
			set{throwIns = value;}
		}

		/// <summary>
		/// Clock ticks with this team in control; the pause menu shows each team's share of both counts.
		/// </summary>
		public float BallPossession
		{
			get{return ballPossession;}
			set{ballPossession = value;}
		}

		public Team Opponents
		{
			get{return opponents;}
			set{opponents = value;}
		}

		public Goal Goal
		{
			get{return goal;}
		}

		public Formation Formation
		{
			get{return formation;}
			set{formation = value;}
		}

		public Transform FormationRoot
		{
			get{return formationRoot;}
		}

		public Transform HotSpotsRoot
		{
			get{return hotSpotsRoot;}
		}

		public Transform KickOffPosition
		{
			get{return kickOffPosition;}
		}

		public List<Player> Players
		{
			get{return players;}
			set{players = value;}
		}

		public List<DataManager.Player> Substitutes
		{
			get{return substitutes;}
			set{substitutes = value;}
		}

		public Player ControllingPlayer
		{
			get{return controllingPlayer;}
			set{controllingPlayer = value;}
		}

		public Player ReceivingPlayer
		{
			get{return receivingPlayer;}
			set{receivingPlayer = value;}
		}

		public Player SupportingPlayer
		{
			get{return supportingPlayer;}
			set{supportingPlayer = value;}
		}

		public Player ClosestPlayerToBall
		{
			get{return closestPlayerToBall;}
			set{closestPlayerToBall = value;}
		}

		/// <summary>
		/// Set by the goal-line trigger the ball crossed, on the team taking the corner or goal
		/// kick.
		/// </summary>
		public GoalKickCornerKickTrigger TriggeredCornerKickGoalKickTrigger
		{
			get{return triggeredCornerKickGoalKickTrigger;}
			set{triggeredCornerKickGoalKickTrigger = value;}
		}

		/// <summary>
		/// Set by the touch-line trigger the ball crossed, on the team taking the throw-in.
		/// </summary>
		public ThrowInTrigger TriggeredThrowInTrigger
		{
			get{return triggeredThrowInTrigger;}
			set{triggeredThrowInTrigger = value;}
		}
	}
}
