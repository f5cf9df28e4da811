using Entities;
using UnityEngine;

namespace Others
{
    /// <summary>
    /// Placed behind a goal line. It decides between a corner kick and a goal kick when the ball
    /// crosses during play.
    /// </summary>
    public class GoalKickCornerKickTrigger : MonoBehaviour
    {
        // this trigger is owned by a team: if the owner team is in control when the ball enters it, the opponents get a corner kick,
        // otherwise the owner team gets a goal kick
        public Team owner;

        public Transform cornerKickTackerSpot;
        public Transform cornerKickSpot;
        public Transform goalKickSpot;
        public Transform keeperSpot;

        private void OnTriggerEnter(Collider other)
        {
            // Only reacts in on, so a ball rolling in during a set piece or after a goal does not
            // trigger it again.
            if (other.tag == "Ball" && Stadium.Instance.MatchStatus == Enums.MatchStatus.on)
            {
                if (owner.InControl())
                {
                    // The trigger is stored on the team taking the restart, so that team knows
                    // which spots to use.
                    owner.Opponents.TriggeredCornerKickGoalKickTrigger = this;
                    Stadium.Instance.MatchStatus = Enums.MatchStatus.prepareForCornerKick;
                }
                else
                {
                    owner.TriggeredCornerKickGoalKickTrigger = this;
                    Stadium.Instance.MatchStatus = Enums.MatchStatus.prepareForGoalKick;
                }

            }

        }
    }
}
