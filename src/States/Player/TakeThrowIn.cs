/*
 * Holds a throw-in until at least one second has passed and CanPass finds a team mate at
 * minPassDistance, then sets the match on and hands over to KickBall. Execute runs the timer,
 * while CustomExecute makes the decision.
 */
using ByTheTale.StateMachine;
using Entities;
using Managers;
using Others.Enums;
using UnityEngine;

namespace States.Player
{
    using Stadium = Entities.Stadium;
    using GameManager = Managers.GameManager;

    public class TakeThrowIn : State
    {
        private bool canPutBallBackIntoPlay;
        private bool hasPassed;
        private float waitTime;

        public Entities.Player owner
        {
            get { return (Entities.Player)machine; }
        }

        public override void Enter()
        {
            base.Enter();

            waitTime = 1f;
            hasPassed = false;
            canPutBallBackIntoPlay = false;
        }

        /// <summary>
        /// This method is called on every per frame tick of the current state 
        /// </summary>
        public override void CustomExecute()
        {
            base.CustomExecute();

            if(!canPutBallBackIntoPlay)
            {
                // This first check only latches that an option existed at some point; it does not
                // start the throw.
                canPutBallBackIntoPlay = owner.CanPass(GameManager.Instance.MatchParameters.minPassDistance, owner.Team.Goal.transform.forward);
            }

            if(canPutBallBackIntoPlay && waitTime <= 0f && !hasPassed)
            {
                // The option is checked again once the wait ends; if it has gone, nothing happens
                // and the check repeats every tick.
                if(owner.CanPass(GameManager.Instance.MatchParameters.minPassDistance, owner.Team.Goal.transform.forward))
                {
                    hasPassed = false;
                    // The match is set on before KickBall takes over.
                    Stadium.Instance.MatchStatus = MatchStatus.on;
                    machine.ChangeState<KickBall>();
                    return;
                }
            }
        }

        /// <summary>
        /// This method is called on every per frame tick of the current state
        /// </summary>
        public override void Execute()
        {
            base.Execute();

            if(waitTime > 0f)
            {
                waitTime -= Time.deltaTime;
            }
        }
    }
}
