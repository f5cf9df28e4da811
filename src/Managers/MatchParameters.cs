/*
 * Holds the match's tuning values as plain serializable structs, which Unity shows and saves as
 * nested inspector groups. MatchParameters is the root: it carries single numbers, ranges, one
 * FormationTacticsParameters tree and several DifficultyParameters sets. The formation tree splits
 * into component distances and per-line ranges for each attacking tempo and defending depth. Being
 * structs, assigning a MatchParameters copies its nested structs, so edits to the copy don't reach
 * the source.
 */
using UnityEngine;
using static Others.Utilities;

// this file defines the variable pieces that drive all the behaviour of the game.
// the file is divided up into classes of similar items to make viewing it easier.

namespace Managers
{
    [System.Serializable]
    public struct MatchParameters
    {
        /// <summary>
        /// The Range attributes here only bound the inspector sliders, so a value assigned from
        /// code isn't clamped. On an int field the slider snaps to whole numbers, so 5 to 15 gives
        /// eleven possible values.
        /// </summary>
        [Range(5, 15)]
        public int ballArriveVelocity;
        [Range(1, 5)]
        public int ballKeeperRange;
        [Range(10, 30)]
        public int ballKickForce;
        [Range(5, 25)]
        public int ballRangeForKeeperChaseDown;
        [Range(5, 25)]
        public int shortPassDistanceRange;
        [Range(10, 55)]
        public int ballTendGoalDistance;
        [Range(1, 5)]
        public int keeperInterposeDist;
        [Range(1, 5)]
        public int keeperTendGoalSpeed;
        [Range(0.1f, 2f)]
        public float longBallVelocityScaleFactor;
        [Range(1, 20)]
        public int maxDistanceFromHomePosition;
        [Range(1, 30)]
        public int maxShootDistance;
        [Range(1, 25)]
        public int minPassDistance;
        [Range(1, 25)]
        public int playerContainDistance;
        [Range(1, 10)]
        public float playerMoveFastSpeed;
        [Range(1, 10)]
        public float playerMoveNormalSpeed;
        [Range(1, 5)]
        public int playerSeperationDistance;
        /// <summary>
        /// Held between 0.1 and 1, so in the inspector this probability can't be set to zero.
        /// </summary>
        [Range(0.1f, 1f)]
        public float randomShotProbability;
        [Range(0.1f, 2f)]
        public float shotArriveVelocityMultiplier;
        [Range(0.1f, 1f)]
        public float ballControlDist;
        [Range(0.5f, 5f)]
        public float ballTackleDistance;

        /// <summary>
        /// Each of these three holds a Range value instead of a single number and has no slider
        /// bounds of its own.
        /// </summary>
        public Range canPassWaitTimeRange;
        public Range slidingTackleDistanceRange;
        public Range standingTackleDistanceRange;


        public FormationTacticsParameters formationTacticsParameters;
        /// <summary>
        /// Four fields reuse DifficultyParameters, so each gets one value per difficulty level, all
        /// bounded by the same 0.1 to 25 slider.
        /// </summary>
        public DifficultyParameters lookAheadDistances;
        public DifficultyParameters collisionAvoidanceForces;

        public DifficultyParameters formationDifficultyMoveSpeeds;
        public DifficultyParameters minSafetyDistancesSq;
    }

    [System.Serializable]
    public struct DifficultyParameters
    {
        /// <summary>
        /// The inspector lists these in declaration order: easy, hard, normal.
        /// </summary>
        [Range(0.1f, 25f)]
        public float easy;
        [Range(0.1f, 25f)]
        public float hard;
        [Range(0.1f, 25f)]
        public float normal;
    }

    [System.Serializable]
    public struct FormationTacticsParameters
    {
        public FormationTacticsComponentsDistanceParameters formationTacticsComponentDistances;
        public FormationAttackingTacticsParameters attackingParameters;
        public FormationDefendingTacticsParameters defendingParameters;
    }

    [System.Serializable]
    public struct FormationTacticsComponentsDistanceParameters
    {
        /// <summary>
        /// There are six distance sets in all, one for each attacking tempo and each defending
        /// depth.
        /// </summary>
        public FormationComponentsDistanceParameters slowAttackingComponentParameters;
        public FormationComponentsDistanceParameters normalAttackingComponentParameters;
        public FormationComponentsDistanceParameters fastAttackingComponentParameters;

        public FormationComponentsDistanceParameters deepDefendingComponentParameters;
        public FormationComponentsDistanceParameters normalDefendingComponentParameters;
        public FormationComponentsDistanceParameters highDefendingComponentParameters;
    }

    [System.Serializable]
    public struct FormationAttackingTacticsParameters
    {
        public FormationParameters fastParameters, normalParameters, slowParameters;
    }

    [System.Serializable]
    public struct FormationDefendingTacticsParameters
    {
        public FormationParameters deepParameters, highParameters, normalParameters;
    }

    [System.Serializable]
    public struct FormationParameters
    {
        public Range attackingPlayersRoot;
        public Range defendingPlayersRoot;
        public Range midfieldersPlayersRoot;
    }

    [System.Serializable]
    public struct FormationComponentsDistanceParameters
    {
        /// <summary>
        /// Negative bounds let each gap be set in either direction. The ball-to-attackers gap is
        /// held to plus or minus 10, and the other two to plus or minus 55.
        /// </summary>
        [Range(-10f, 10f)]
        public float ballAndAttackersDistance;
        [Range(-55f, 55f)]
        public float attackersAndMidfieldersDistance;
        [Range(-55f, 55f)]
        public float midfieldersAndDefendersDistance;
    }

    [System.Serializable]
    public struct AIUpdateFrequency
    {
        /// <summary>
        /// Each difficulty's value is limited to 0.1 through 1.
        /// </summary>
        [Range(0.1f, 1f)]
        public float easyAIupdateFrequency;
        [Range(0.1f, 1f)]
        public float normalAIupdateFrequency;
        [Range(0.1f, 1f)]
        public float hardAIupdateFrequency;
    }
}
