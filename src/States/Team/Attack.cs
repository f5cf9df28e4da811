/*
 * While the team holds the ball, the three formation roots (defenders, midfielders, attackers) are
 * placed again on every update. Then each player's home position is refreshed from its in-game
 * formation spot. Enter records where the roots started and Exit puts them back, so the shift
 * lasts only while this state is active. Losing the ball hands the team to Defend. In open play
 * the roots form a chain: the midfielders are placed from the ball, then the attackers and
 * defenders from the midfielders, so the order of the assignments matters.
 */
using UnityEngine;
using ByTheTale.StateMachine;
using Entities;
using Managers;
using Others.Enums;
using States.Player;


namespace States.Team
{
	using Stadium = Entities.Stadium;
	using GameManager = Managers.GameManager;

	public class Attack : State
	{
		/// <summary>
		/// Casts the running state machine to a Team, so this state can only be hosted by a Team
		/// machine.
		/// </summary>
		public Entities.Team owner { get { return (Entities.Team)machine; } }
		
		/// <summary>
		/// min and max are a shared scratch pair. Each CalculateFormationZValues call gets them by
		/// ref so it can fill them, and the CalculatePositionZValue call right after it reads them,
		/// so each pair of calls must stay together. The values persist between frames but are
		/// filled again before each use.
		/// </summary>
		private float max;
		private float min;

		private Vector3 prevBallPosition;
		/// <summary>
		/// The three start positions are captured in Enter and written back in Exit. Without them
		/// the roots would keep the last displacement this state gave them after it ends.
		/// </summary>
		private Vector3 attackersRootStartPosition;
		private Vector3 defendersRootStartPosition;
		private Vector3 midfieldersRootStartPosition;

		public override void Enter()
		{
			base.Enter();

			this.prevBallPosition = Ball.Instance.Position;			
			
			// Captured before any update moves the roots, so Exit can undo every displacement
			// applied while the state runs.
			this.attackersRootStartPosition = this.owner.Formation.attackersRoot.transform.position;
			this.defendersRootStartPosition = this.owner.Formation.defendersRootRegionsRoot.transform.position;
			this.midfieldersRootStartPosition = this.owner.Formation.midfieldersRootRegionsRoot.transform.position;
		}

		public override void CustomExecute()
		{
			base.CustomExecute();

			// Checked first so that no formation work happens on a frame where the team has lost
			// control. The return also skips the home-position refresh and the closest-player
			// update.
			if (!this.owner.InControl())
			{
				this.machine.ChangeState<Defend>();
				return;
			}
			
			// Goal kick
			if (Stadium.Instance.KeeperHasBall)
			{
				// KeeperHasBall is tested before the match status, so the goal-kick layout wins
				// even when play is not on. The chain runs along own goal's forward axis:
				// defenders 30 from the goal, midfielders 10 from the defenders, attackers 15 from
				// the midfielders. Only z is computed and x and y are forced to 0. Each step reads
				// the root placed just before it, so the three lines cannot be reordered.
				this.owner.Formation.defendersRootRegionsRoot.transform.position = new Vector3(0f, 0f, this.owner.CalculateFormationDisplacementZValue(30f,
				                                                                                                                                       this.owner.Goal.Position,
				                                                                                                                                       this.owner.Goal.transform.forward));

				this.owner.Formation.midfieldersRootRegionsRoot.transform.position = new Vector3(0f, 0f, this.owner.CalculateFormationDisplacementZValue(10f,
				                                                                                                                                         this.owner.Formation.defendersRootRegionsRoot.transform.position,
				                                                                                                                                         this.owner.Goal.transform.forward));

				this.owner.Formation.attackersRoot.transform.position = new Vector3(0f, 0f, this.owner.CalculateFormationDisplacementZValue(15f,
				                                                                                                                             this.owner.Formation.midfieldersRootRegionsRoot.transform.position,
				                                                                                                                             this.owner.Goal.transform.forward));
			}
			else if (Stadium.Instance.MatchStatus == MatchStatus.on)
			{
				// The fast, normal and slow branches run the same six steps and differ only in the
				// parameter set they read. An Attack value matching none of them leaves all three
				// roots where the last update put them.
				if (this.owner.Attack == Others.Enums.Attack.fast)
				{
					// The midfield band comes first. Its limits are taken from the fast
					// midfielders min/max tuning, own goal's position and forward axis, and the
					// team Side, and they are written into min and max.
					this.owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.fastParameters.midfieldersPlayersRoot.min,
				                                 		 GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.fastParameters.midfieldersPlayersRoot.max,
				                                 		 ref this.min,
				                                 		 ref this.max,
				                                 		 this.owner.Goal.Position,
				                                 		 this.owner.Goal.transform.forward,
				                                 		 this.owner.Side);
		
					// The midfield root is placed from the ball's position, not from a goal.
					// Attackers and defenders are both measured from this root below, so it must
					// be written before them.
					this.owner.Formation.midfieldersRootRegionsRoot.transform.position = this.owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.fastAttackingComponentParameters.ballAndAttackersDistance,
				                                                               															                     	 this.min,
				                                                               															                     	 this.max,
				                                                               															                     	 Ball.Instance.Position,
				                                                               															                     	 this.owner.Goal.transform.forward);        
		
					// This overwrites min and max with the attackers' band, so the midfield limits
					// are gone after this call.
					this.owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.fastParameters.attackingPlayersRoot.min,
				                                 		 GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.fastParameters.attackingPlayersRoot.max,
				                                 		 ref min,
				                                 		 ref max,
				                                 		 this.owner.Goal.Position,
				                                 		 this.owner.Goal.transform.forward,
				                                 		 this.owner.Side);
		
					// The attackers are measured from the midfield root just written above, along
					// own goal's forward axis.
					this.owner.Formation.attackersRoot.transform.position = this.owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.fastAttackingComponentParameters.attackersAndMidfieldersDistance,
				                                                                	                     	this.min,
				                                                                	                     	this.max,
				                                                                	                     	this.owner.Formation.midfieldersRootRegionsRoot.transform.position,
				                                                                	                     	this.owner.Goal.transform.forward);        
		
					// The band is taken again, this time for the defenders, which replaces the
					// attackers' limits in min and max.
					this.owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.fastParameters.defendingPlayersRoot.min,
				                                 		 GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.fastParameters.defendingPlayersRoot.max,
				                                 		 ref min,
				                                 		 ref max,
				                                 		 this.owner.Goal.Position,
				                                 		 this.owner.Goal.transform.forward,
				                                 		 this.owner.Side);
		
					// The defenders also hang off the midfield root, but they use the opponents'
					// goal forward axis instead of own goal's. Every other placement in this
					// method uses own goal's axis.
					this.owner.Formation.defendersRootRegionsRoot.transform.position = this.owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.fastAttackingComponentParameters.midfieldersAndDefendersDistance,
				                                                                	                     		  	   this.min,
				                                                                	                     		  	   this.max,
				                                                                	                     		  	   this.owner.Formation.midfieldersRootRegionsRoot.transform.position,
				                                                                	                     		  	   this.owner.Opponents.Goal.transform.forward);        
				}
				else if (this.owner.Attack == Others.Enums.Attack.normal)
				{
					// The normal tempo repeats the fast sequence with the normalParameters and
					// normalAttackingComponentParameters sets: midfield band, then midfield root
					// from the ball.
					this.owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.normalParameters.midfieldersPlayersRoot.min,
				                                 		 GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.normalParameters.midfieldersPlayersRoot.max,
				                                 		 ref min,
				                                 		 ref max,
				                                 		 this.owner.Goal.Position,
				                                 		 this.owner.Goal.transform.forward,
				                                 		 this.owner.Side);
		
					this.owner.Formation.midfieldersRootRegionsRoot.transform.position = this.owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.normalAttackingComponentParameters.ballAndAttackersDistance,
				                                                                                    					    this.min,
				                                                                                    					    this.max,
				                                                                                    					    Ball.Instance.Position,
				                                                                                    					    this.owner.Goal.transform.forward);        
		
					// The attackers' band replaces the midfield limits before the attackers are
					// placed from the midfield root.
					this.owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.normalParameters.attackingPlayersRoot.min,
				                                 		 GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.normalParameters.attackingPlayersRoot.max,
				                                 		 ref min,
				                                 		 ref max,
				                                 		 this.owner.Goal.Position,
				                                 		 this.owner.Goal.transform.forward,
				                                 		 this.owner.Side);
		
					this.owner.Formation.attackersRoot.transform.position = this.owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.normalAttackingComponentParameters.attackersAndMidfieldersDistance,
				                                                                	                     	   this.min,
				                                                                	                     	   this.max,
				                                                                	                     	   this.owner.Formation.midfieldersRootRegionsRoot.transform.position,
				                                                                	                     	   this.owner.Goal.transform.forward);        
		
					// The defenders' band is computed last, after both other roots are set.
					this.owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.normalParameters.defendingPlayersRoot.min,
				                                 		 GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.normalParameters.defendingPlayersRoot.max,
				                                 		 ref min,
				                                 		 ref max,
				                                 		 this.owner.Goal.Position,
				                                 		 this.owner.Goal.transform.forward,
				                                 		 this.owner.Side);
		
					// As in the fast branch, the defenders use the opponents' goal forward axis
					// and are measured from the midfield root.
					this.owner.Formation.defendersRootRegionsRoot.transform.position = this.owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.normalAttackingComponentParameters.midfieldersAndDefendersDistance,
				                                                                	                     		  	      this.min,
				                                                                	                     		  	      this.max,
				                                                                	                     		  	      this.owner.Formation.midfieldersRootRegionsRoot.transform.position,
				                                                                	                     		  	      this.owner.Opponents.Goal.transform.forward);				
				}
				else if (this.owner.Attack == Others.Enums.Attack.slow)
				{
					// The slow tempo follows the same order with slowParameters and
					// slowAttackingComponentParameters. Only the tuning values differ.
					this.owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.slowParameters.midfieldersPlayersRoot.min,
				                                 		 GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.slowParameters.midfieldersPlayersRoot.max,
				                                 		 ref this.min,
				                                 		 ref this.max,
				                                 		 this.owner.Goal.Position,
				                                 		 this.owner.Goal.transform.forward,
				                                 		 this.owner.Side);
		
					// The midfield root is placed from the ball first, because both later roots
					// read its position.
					this.owner.Formation.midfieldersRootRegionsRoot.transform.position = this.owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.slowAttackingComponentParameters.ballAndAttackersDistance,
				                                                                	                     		    	   this.min,
				                                                                	                     		    	   this.max,
				                                                                	                     		    	   Ball.Instance.Position,
				                                                                	                     		    	   this.owner.Goal.transform.forward);        
		
					this.owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.slowParameters.attackingPlayersRoot.min,
				                                 		 GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.slowParameters.attackingPlayersRoot.max,
				                                 		 ref min,
				                                 		 ref max,
				                                 		 this.owner.Goal.Position,
				                                 		 this.owner.Goal.transform.forward,
				                                 		 this.owner.Side);
		
					// The attackers are measured from the midfield root set two steps above.
					this.owner.Formation.attackersRoot.transform.position = this.owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.slowAttackingComponentParameters.attackersAndMidfieldersDistance,
				                                                                	                     	   this.min,
				                                                                	                     	   this.max,
				                                                                	                     	   this.owner.Formation.midfieldersRootRegionsRoot.transform.position,
				                                                                	                     	   this.owner.Goal.transform.forward);        
		
					this.owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.slowParameters.defendingPlayersRoot.min,
				                                 		 GameManager.Instance.MatchParameters.formationTacticsParameters.attackingParameters.slowParameters.defendingPlayersRoot.max,
				                                 		 ref min,
				                                 		 ref max,
				                                 		 this.owner.Goal.Position,
				                                 		 this.owner.Goal.transform.forward,
				                                 		 this.owner.Side);
		
					// The defenders use the opponents' goal axis, the same as in the other two
					// tempos.
					this.owner.Formation.defendersRootRegionsRoot.transform.position = this.owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.slowAttackingComponentParameters.midfieldersAndDefendersDistance,
				                                                                	                     		      	   this.min,
				                                                                	                     		      	   this.max,
				                                                                	                     		      	   this.owner.Formation.midfieldersRootRegionsRoot.transform.position,
				                                                                	                     		      	   this.owner.Opponents.Goal.transform.forward);
				}
			}
			
			// This runs after the root placements on every path that reaches it, including frames
			// where no branch moved a root. HomePosition is therefore always re-read from each
			// player's inGame formation transform.
			this.owner.Players.ForEach(x => { x.HomePosition = x.FormationPositions.inGame.transform.position; });
			
			// Called after the home positions are refreshed, so waiting players are given targets
			// based on this frame's values.
			this.owner.UpdateTargetsOfWaitingPlayers();

            // The closest player to the ball is recomputed last, on every update while the team
            // keeps control.
            this.owner.CalculateClosestPlayerToBall();
        }

        public override void Exit()
        {
	        base.Exit();

	        // reset attack role game objects to start position for next time
            this.owner.Formation.attackersRoot.transform.position = this.attackersRootStartPosition;
            this.owner.Formation.defendersRootRegionsRoot.transform.position = this.defendersRootStartPosition;
            this.owner.Formation.midfieldersRootRegionsRoot.transform.position = this.midfieldersRootStartPosition;
        }
	}
}
