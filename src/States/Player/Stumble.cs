/*
 * Plays a stumble or roll animation for a dispossessed player, then returns them to Idle. Enter
 * stops all movement and picks either animation with even odds, each with its own wait of 2 or 3
 * seconds. The wait only counts down while the animator is in the Stumble or Roll state, after
 * which a single exit trigger is fired.
 */
using ByTheTale.StateMachine;
using Entities;
using Others.Enums;
using UnityEngine;

namespace States.Player
{
    public class Stumble : State
    {
        /// <summary>
        /// Keeps the exit trigger from being set again on every frame after the wait runs out.
        /// </summary>
        private bool hasExited;
        private float waitTime;

        public Entities.Player owner
        {
            get { return (Entities.Player)machine; }
        }

        public override void Enter()
        {
            base.Enter();

            hasExited = false;
            owner.SteeringBehavioursController.Velocity = Vector3.zero;
            owner.SteeringBehavioursController.StopAllSteeringBehaviours();

            /// randomly decide whether the player should stumble or roll

            if (Random.value <= 0.5)
            {
                owner.animator.SetTrigger("stumble");
                waitTime = 2f;
            }
            else
            {
                owner.animator.SetTrigger("roll");
                waitTime = 3f;
            }
        }

        /// <summary>
        /// This method is called on every per frame tick of the current state
        /// </summary>
        public override void Execute()
        {
            base.Execute();

            // Counting only inside these states means the blend into the animation does not eat
            // into the wait.
            if(owner.animator.GetCurrentAnimatorStateInfo(0).IsName("Stumble") || owner.animator.GetCurrentAnimatorStateInfo(0).IsName("Roll"))
            {
                if(waitTime > 0f)
                {
                    waitTime -= Time.deltaTime;
                }
            }

            if (waitTime <= 0f && !hasExited)
            {
                hasExited = true;
                owner.animator.SetTrigger("exit");
            }
            if(owner.animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                // A normalizedTime of 0.5 means half of the Idle clip's first loop has played
                // before control is handed back.
                if(owner.animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.5f)
                {
                    machine.ChangeState<Idle>();
                }
            }
        }

        /// <summary>
        /// This method is called on exiting this state
        /// </summary>
        public override void Exit()
        {
            base.Exit();

            owner.animator.SetTrigger("exit");
        }
    }
}
