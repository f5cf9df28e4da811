/*
 * On entry the team is laid out for a goal kick. The formation roots are chained out from own
 * goal, players are teleported to their formation home spots, the ball is trapped on the goal-kick
 * spot, and the goalkeeper is made the controlling player on the keeper spot. After 3 seconds, or
 * a Pass/Press press, the keeper is sent once into PutBallBackIntoPlay. The team switches to
 * Attack once the match status is on.
 */
using ByTheTale.StateMachine;
using Entities;
using Others.Enums;
using States.Player;
using UnityEngine;
using Managers;

namespace States.Team
{
    using Stadium = Entities.Stadium;

    public class AttackGoalKick : State
	{
		public Entities.Team owner { get { return (Entities.Team)machine; } }
		
        private bool hasSendMesssage;
        
        private float waitTime = 3f;
        
        float min;
        float max;
		
		public override void Enter()
        {
            base.Enter();
            
            this.hasSendMesssage = false;
            
			this.waitTime = 3f;
			
			this.owner.Players.ForEach(x => { x.ChangeState<Idle>(); });
			
			// This uses the same chain as Attack's goal-kick branch: defenders 30 along own goal's
			// forward axis, midfielders 10 from them, attackers 15 from the midfielders. Only z is
			// set. Each line reads the root placed before it, so their order is fixed.
			this.owner.Formation.defendersRootRegionsRoot.transform.position = new Vector3(0f, 0f, this.owner.CalculateFormationDisplacementZValue(30f,
                                                                                                                                                   this.owner.Goal.Position,
                                                                                                                                                   this.owner.Goal.transform.forward));

            this.owner.Formation.midfieldersRootRegionsRoot.transform.position = new Vector3(0f, 0f, this.owner.CalculateFormationDisplacementZValue(10f,
                                                                                                                                                     this.owner.Formation.defendersRootRegionsRoot.transform.position,
                                                                                                                                                     this.owner.Goal.transform.forward));

            this.owner.Formation.attackersRoot.transform.position = new Vector3(0f, 0f, this.owner.CalculateFormationDisplacementZValue(15f,
                                                                                                                                         this.owner.Formation.midfieldersRootRegionsRoot.transform.position,
                                                                                                                                         this.owner.Goal.transform.forward));
			
			// Home positions are read only after all three roots are placed. Waiting-player
			// targets are then updated from them, and only after that are the players teleported
			// onto them.
			this.owner.Players.ForEach(x => { x.HomePosition = x.FormationPositions.inGame.transform.position; });

            this.owner.UpdateTargetsOfWaitingPlayers();
            
            this.owner.Players.ForEach(x => { x.Position = x.HomePosition; });
            
            // The ball is trapped before it is moved onto the goal-kick spot.
            Ball.Instance.Trap();
            Ball.Instance.Position = this.owner.TriggeredCornerKickGoalKickTrigger.goalKickSpot.transform.position;
            
            // Find returns null when no player has the gk role, and the next line would then fail.
            // The team needs a goalkeeper for this state.
            this.owner.ControllingPlayer = this.owner.Players.Find(x => x.matchRole == Others.Enums.Role.gk);
            this.owner.ControllingPlayer.Position = this.owner.TriggeredCornerKickGoalKickTrigger.keeperSpot.transform.position;
        }

        public override void CustomExecute()
        {
            base.CustomExecute();

            if (Stadium.Instance.MatchStatus == MatchStatus.on)
            {
                this.machine.ChangeState<Attack>();
            }
        }

        public override void Execute()
		{
            base.Execute();

            if (this.waitTime > 0f)
            {
                this.waitTime -= Time.deltaTime;
            }

            // The timer or a Pass/Press press triggers the restart. The flag keeps
            // PutBallBackIntoPlay from being sent more than once per entry.
            if (this.waitTime <= 0f || Input.GetButtonDown("Pass/Press"))
            {
                if (this.hasSendMesssage == false)
                {
                    this.hasSendMesssage = true;
                
                    this.owner.ControllingPlayer.ChangeState<PutBallBackIntoPlay>();
				}
			}
		}
	}
}
