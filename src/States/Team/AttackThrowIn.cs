/*
 * On entry a throw-in is set up at the ball's last position. Three support spots are built 15
 * units from that point, toward own goal, the centre spot and the opponents' goal. The nearest
 * outfield player becomes the thrower, and the next nearest outfield players are moved onto the
 * three spots in turn. The thrower is turned to face like the throw-in trigger and the ball is
 * placed in front of them. After 3 seconds, or a Pass/Press press, the thrower is sent once into
 * TakeThrowIn. The team moves to Attack once the match status is on.
 */
using ByTheTale.StateMachine;
using Entities;
using Others.Enums;
using States.Player;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Managers;
using States.Team;

namespace States.Team
{
    using Stadium = Entities.Stadium;

    public class AttackThrowIn : State
    {
        public Entities.Team owner { get { return (Entities.Team)machine; } }

        private bool hasSendMesssage;
        
        private float waitTime = 3f;
        
        /// <summary>
        /// The list is rebuilt on every Enter. Its index order (0 toward own goal, 1 toward the
        /// centre spot, 2 toward the opponents' goal) is the order in which helpers are assigned
        /// below.
        /// </summary>
        private List<Vector3> positions = new List<Vector3>();

        public override void Enter()
        {
            base.Enter();

            this.hasSendMesssage = false;

            this.waitTime = 3f;
            
            this.owner.ThrowIns++;

            this.positions.Clear();
            // Each spot is OldPosition plus a unit direction times 15. For example, with
            // OldPosition at (0,0,0) and own goal at (0,0,-50), spot 0 is (0,0,-15).
            this.positions.Add(Ball.Instance.OldPosition + ((this.owner.Goal.Position - Ball.Instance.OldPosition).normalized * 15f));
            this.positions.Add(Ball.Instance.OldPosition + ((Stadium.Instance.PitchPoints.centerSpot.transform.position - Ball.Instance.OldPosition).normalized * 15f));
            this.positions.Add(Ball.Instance.OldPosition + ((this.owner.Opponents.Goal.Position - Ball.Instance.OldPosition).normalized * 15f));

            // The thrower is the closest player to OldPosition who is not the goalkeeper. If no
            // such player exists, Find gives null.
            this.owner.ControllingPlayer = this.owner.Players.OrderBy(x => Vector3.Distance(x.Position, Ball.Instance.OldPosition)).ToList().Find(x => x.matchRole != Others.Enums.Role.gk);

            this.owner.SetInControl(this.owner.ControllingPlayer);

            // Each search re-sorts by current distance. A player already moved onto an earlier
            // spot now has that spot as its Position, so the Position checks skip them. Together
            // with skipping the thrower and the keeper, this gives three different helpers. Find
            // must return a player, so at least four outfield players are needed.
            this.owner.Players.OrderBy(x => Vector3.Distance(x.Position, Ball.Instance.OldPosition)).ToList()
                .Find(x => x.Position != this.positions[0] && x != this.owner.ControllingPlayer && x.matchRole != Others.Enums.Role.gk).Position = 
            this.positions[0];

            this.owner.Players.OrderBy(x => Vector3.Distance(x.Position, Ball.Instance.OldPosition)).ToList()
                .Find(x => x.Position != this.positions[0] && x.Position != this.positions[1] && x != this.owner.ControllingPlayer && x.matchRole != Others.Enums.Role.gk).Position = 
            this.positions[1];

            this.owner.Players.OrderBy(x => Vector3.Distance(x.Position, Ball.Instance.OldPosition)).ToList()
                .Find(x => x.Position != this.positions[0] && x.Position != this.positions[1] && x.Position != this.positions[2] && x != this.owner.ControllingPlayer && x.matchRole != Others.Enums.Role.gk).Position = 
            this.positions[2];
            
            // All players are set to Idle only after the helpers have been moved.
            this.owner.Players.ForEach(x => { x.ChangeState<Idle>(); });

            // The thrower is placed exactly on OldPosition and given the throw-in trigger's
            // rotation before PlaceBallInFrontOfPlayer, so the ball lands in front along that
            // heading.
            this.owner.ControllingPlayer.Position = Ball.Instance.OldPosition;
      
            this.owner.ControllingPlayer.transform.rotation = this.owner.TriggeredThrowInTrigger.transform.rotation;
            this.owner.ControllingPlayer.PlaceBallInFrontOfPlayer();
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

            // The timer or a Pass/Press press starts the throw. hasSendMesssage keeps TakeThrowIn
            // from being sent twice in one entry.
            if (this.waitTime <= 0f || Input.GetButtonDown("Pass/Press"))
            {
                if (this.hasSendMesssage == false)
                {
                    this.hasSendMesssage = true;
                    
                    this.owner.ControllingPlayer.ChangeState<TakeThrowIn>();
				}
			}
		}

        public override void Exit()
        {
            base.Exit();
        }
    }
}
