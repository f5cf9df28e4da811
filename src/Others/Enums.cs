/*
 * Enumerations shared across the game for player looks and roles, tactics, kicks, match flow,
 * settings and user setup. They are nested in Others.Enums, which other files import or alias as
 * Enums.
 */
namespace Others
{
    namespace Enums
    {
        public enum Attack
        {
            slow,
            normal,
            fast
        }
        
        /// <summary>
        /// Underlying values follow declaration order, from gk = 0 to ls = 26, so inserting or
        /// reordering members changes any stored or cast integers.
        /// </summary>
        public enum Role
        {
           gk,
           rb,
           rwb,
           rcb,
           cb,
           lcb,
           lwb,
           lb,
           rdm,
           cdm,
           ldm,
           rcm,
           cm,
           lcm,
           rm,
           lm,
           ram,
           cam,
           lam,
           rw,
           lw,
           rf,
           cf,
           lf,
           rs,
           st,
           ls,
        }

        public enum Skin
        {
            dark,
            light,
            white
        }

        /// <summary>
        /// none sits beside away and home for cases where no side is chosen.
        /// </summary>
        public enum Side
        {
            away,
            home,
            none
        }

        public enum Position
        {
            goalkeeper,
            defender,
            midfielder,
            attacker
        }

        public enum PreferredFoot
        {
            /// <summary>
            /// The sign encodes the foot: left -1 and right 1, with both at 0, so casting to int
            /// gives a direction sign or zero.
            /// </summary>
            left = -1,
            right = 1,
            both = 0
        }

        public enum Tackle
        {
            none,
            standingTackle,
            slidingTackle
        }
        public enum Boot
        {
            red,
            blue,
            yellow
        }

        public enum BallKickType
        {
            shortBall,
            longBall
        }

        /// <summary>
        /// Decision and KickDecision have the same members but are distinct types, so moving a
        /// value between them needs an explicit cast.
        /// </summary>
        public enum Decision
        {
            pass,
            shoot
        }

        public enum KickDecision
        {
            pass,
            shoot
        }
       
        public enum Formation
        {
            FourOneTwoOneTwo,
            FourTwoThreeOne,
            FourFourTwo,
            FourThreeThree
        }
        public enum Hair
        {
            none,
            shortHair,
            longHair
        }

        public enum KickType
        {
            shortPass,
            longPass,
            shot

        }

        /// <summary>
        /// Flow used in the shown code: AnimationController moves waitForGameOn to on at kickoff,
        /// and the ball trigger acts only while the status is on, moving it to prepareForCornerKick
        /// or prepareForGoalKick.
        /// </summary>
        public enum MatchStatus
        {
            cornerKick,
            prepareForCornerKick,
            prepareForGoalKick,
            prepareforkickoff, // the ball is placed to a certain position where kickoff will take place
            prepareForThrowIn,
            throwIn,
            on, // the game is on mode
            ended, // the game is ended
            /// <summary>
            /// AnimationController treats a kick in this state as the kickoff that starts the
            /// match.
            /// </summary>
            waitForGameOn,
            goal,
            goalKick
        }
        public enum MatchHalf
        {
            firstHalf,
            secondHalf
        }
        public enum MatchType
        {
            normalTimeOnly,
            normalTimeAndAdditionalTimeOnly
        }

        // ---------------------- MANAGERS ---------------------------
        public enum Difficulty
        {
            easy,
            normal,
            hard
        }

        public enum KitTuck
        {
            tucked, untucked
        }
        public enum Kit
        {
            away, home
        }
        public enum Defence
        {
            normal,
            deep,
            high
        }
        public enum Socks
        {
            normalSocks,
            shortSocks,
            longSocks
        }

        /// <summary>
        /// none sits beside the two device kinds for users who control no team.
        /// </summary>
        public enum ControllingDevice
        {
            keyboard,
            joystick,
            none
        }

        public enum TimeInPlay
        {
            normalTime,
            extraTime,
            penaltiesTime
        }
    }
}
