/*
 * Turns a ball entering this goal's trigger, during live play, into a scored goal for the team
 * opposing `owner`. It updates the score, the kick-off right and both teams' states.
 */
using UnityEngine;

namespace Entities
{
    [RequireComponent(typeof(BoxCollider))]
    public class Goal : MonoBehaviour
    {

        //
        // ────────────────────────────────────────────────────────────────── I ──────────
        //   :::::: M E T H O D S : :  :   :    :     :        :          :
        // ────────────────────────────────────────────────────────────────────────────
        //

        [SerializeField] Team owner;
        BoxCollider boxCollider;

        void Awake()
        {

            boxCollider = GetComponent<BoxCollider>();
            // Forced to a trigger so the ball passes through and `OnTriggerEnter` fires instead of
            // a collision.
            boxCollider.isTrigger = true;

        }

        public Vector3 Position
        {

            get
            {
                return transform.position;
            }

        }

        public void OnTriggerEnter(Collider other)
        {

            // The MatchStatus check stops repeat goals: once status becomes goal, later entries
            // are ignored until other code sets it back to on.
            if (other.tag == "Ball" && (Stadium.Instance.MatchStatus == Others.Enums.MatchStatus.on))
            {
                Managers.SoundManager.Instance.PlayStadiumGoalCelebrateAC();
                Stadium.Instance.MatchStatus = Others.Enums.MatchStatus.goal;
                // The conceding team, `owner`, takes the restart, and its opponents lose it.
                owner.HasKickOff = true;
                owner.Opponents.HasKickOff = false;
                owner.Opponents.Scores++;
                owner.Opponents.ChangeState<States.Team.Celebrate>();
                owner.ChangeState<States.Team.Weep>();
            }

        }

    }
    
}
