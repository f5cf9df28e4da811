/*
 * Makes the attached box collider a trigger that, when the ball enters during live play, awards a
 * throw-in and records where the ball crossed.
 */
using UnityEngine;
using Entities;
using Managers;
using Others;

namespace Others
{
    [RequireComponent(typeof(BoxCollider))]
    public class ThrowInTrigger : MonoBehaviour
    {
        private BoxCollider boxCollider;

        void Awake()
        {
            boxCollider = GetComponent<BoxCollider>();
            boxCollider.isTrigger = true;
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Ball" && Stadium.Instance.MatchStatus == Enums.MatchStatus.on)
            {
                // The team not in control gets the throw-in: if the away team has the ball, the
                // home team stores this trigger; otherwise the away team does.
                if(Stadium.Instance.AwayTeam.InControl())
                {
                    Stadium.Instance.HomeTeam.TriggeredThrowInTrigger = this;
                }
                else
                {
                    Stadium.Instance.AwayTeam.TriggeredThrowInTrigger = this;
                }
                Stadium.Instance.MatchStatus = Enums.MatchStatus.prepareForThrowIn;
                Ball.Instance.OldPosition = new Vector3(Ball.Instance.Position.x, 0.0f, Ball.Instance.Position.z);
            }
        }
    }
}
