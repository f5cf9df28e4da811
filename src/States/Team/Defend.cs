/*
 * Moves this team's formation into a defensive shape while the other side has the ball, and hands
 * over to Attack as soon as the team gains control. Enter picks a move speed from the stadium
 * difficulty and saves the three formation roots' positions, and Exit puts them back. Each
 * CustomExecute places the attackers, midfielders and defenders roots in that order, each one
 * measured from the one before it. It then copies every player's in-game formation anchor into
 * HomePosition and refreshes the waiting players' targets and the player closest to the ball.
 */
using UnityEngine;
using Managers;
using Others.Enums;
using Entities;
using ByTheTale.StateMachine;

namespace States.Team
{
	using Stadium = Entities.Stadium;
	using GameManager = Managers.GameManager;
	using Player = Entities.Player;

	public class Defend : State
	{
		/// <summary>
		/// Scratch band that CalculateFormationZValues fills by ref and the next
		/// CalculatePositionZValue call reads at once; it is overwritten for each root, so each
		/// pair of calls must stay together.
		/// </summary>
		private float max;
		private float min;
		/// <summary>
		/// Taken from the difficulty in Enter; if the difficulty is none of the three checked
		/// values, the previous value stays, which is 0 on first entry.
		/// </summary>
		private float moveSpeed;

		/// <summary>
		/// Root positions saved on Enter so that Exit can undo the per-frame moves made while
		/// defending.
		/// </summary>
		private Vector3 attackersRootStartPosition;
		private Vector3 defendersRootStartPosition;
		private Vector3 midfieldersRootStartPosition;


		/// <summary>
		/// Works only when the owning state machine is an Entities.Team, since the cast would
		/// otherwise throw.
		/// </summary>
		public Entities.Team owner { get { return (Entities.Team)(this.machine); } }

		override public void Enter()
		{
			base.Enter();

			if(Stadium.Instance.Difficulty == global::Others.Enums.Difficulty.easy)
				moveSpeed = GameManager.Instance.MatchParameters.formationDifficultyMoveSpeeds.easy;
			else if(Stadium.Instance.Difficulty == global::Others.Enums.Difficulty.normal)
				moveSpeed = GameManager.Instance.MatchParameters.formationDifficultyMoveSpeeds.normal;
			if(Stadium.Instance.Difficulty == global::Others.Enums.Difficulty.hard)
				moveSpeed = GameManager.Instance.MatchParameters.formationDifficultyMoveSpeeds.hard;

			// Saved before any CustomExecute frame has moved the roots.
			attackersRootStartPosition = owner.Formation.attackersRoot.transform.position;
			defendersRootStartPosition = owner.Formation.defendersRootRegionsRoot.transform.position;
			midfieldersRootStartPosition = owner.Formation.midfieldersRootRegionsRoot.transform.position;
		}

		override public void CustomExecute()
		{
			base.CustomExecute();

			// Checked before any repositioning, and the return also skips the home-position and
			// target updates on the frame the state switches to Attack.
			if(owner.InControl()){
				this.machine.ChangeState<Attack>();
				return;
			}

			else if(Stadium.Instance.KeeperHasBall) {
				// While a keeper holds the ball, the roots are set at fixed offsets: attackers 30
				// from the opponents' goal along its forward, then midfielders 15 from the
				// attackers and defenders 15 from the midfielders. Only z is computed, and x and y
				// become 0.
				owner.Formation.attackersRoot.transform.position = new Vector3(0, 0, owner.CalculateFormationDisplacementZValue(30, owner.Opponents.Goal.Position, owner.Opponents.Goal.transform.forward));
				// Reads the attackers root placed on the line above, so this line must come after
				// it.
				owner.Formation.midfieldersRootRegionsRoot.transform.position = new Vector3(0, 0, owner.CalculateFormationDisplacementZValue(15, owner.Formation.attackersRoot.transform.position, owner.Opponents.Goal.transform.forward));
				owner.Formation.defendersRootRegionsRoot.transform.position = new Vector3(0, 0, owner.CalculateFormationDisplacementZValue(15, owner.Formation.midfieldersRootRegionsRoot.transform.position, owner.Opponents.Goal.transform.forward));
			}

			else if(Stadium.Instance.MatchStatus == MatchStatus.on)
			{
				// Called before the formation maths on every in-play frame.
				owner.FindThreateningPlayers();

				// The deep, normal and high branches have the same shape and differ only in which
				// parameter sets they read. If Defence matches none of them, the roots keep their
				// last positions.
				if(owner.Defence == Defence.deep) {
					// First call of each pair: it writes the min/max band for the attackers root
					// from this team's own goal position, its forward and the team side.
					owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.deepParameters.attackingPlayersRoot.min, GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.deepParameters.attackingPlayersRoot.max, ref min, ref max, owner.Goal.Position, owner.Goal.transform.forward, owner.Side);
					// The attackers root is placed from the ball position at the configured
					// ball-to-attackers distance along the opponents' goal forward, using the band
					// computed just above.
					owner.Formation.attackersRoot.transform.position = owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.deepDefendingComponentParameters.ballAndAttackersDistance, min, max, Ball.Instance.Position, owner.Opponents.Goal.transform.forward);
					owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.deepParameters.midfieldersPlayersRoot.min, GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.deepParameters.midfieldersPlayersRoot.max, ref min, ref max, owner.Goal.Position, owner.Goal.transform.forward, owner.Side);
					// Measured from the attackers root just moved; the defenders line below is in
					// turn measured from this one, so the three steps must run in this order.
					owner.Formation.midfieldersRootRegionsRoot.transform.position = owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.deepDefendingComponentParameters.attackersAndMidfieldersDistance, min, max, owner.Formation.attackersRoot.transform.position, owner.Opponents.Goal.transform.forward);
					owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.deepParameters.defendingPlayersRoot.min, GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.deepParameters.defendingPlayersRoot.max, ref min, ref max, owner.Goal.Position, owner.Goal.transform.forward, owner.Side);
					owner.Formation.defendersRootRegionsRoot.transform.position = owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.deepDefendingComponentParameters.midfieldersAndDefendersDistance, min, max, owner.Formation.midfieldersRootRegionsRoot.transform.position, owner.Opponents.Goal.transform.forward);
				}

				else if(owner.Defence == Defence.normal) {
					owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.normalParameters.attackingPlayersRoot.min, GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.normalParameters.attackingPlayersRoot.max, ref min, ref max, owner.Goal.Position, owner.Goal.transform.forward, owner.Side);
					owner.Formation.attackersRoot.transform.position = owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.normalDefendingComponentParameters.ballAndAttackersDistance, min, max, Ball.Instance.Position, owner.Opponents.Goal.transform.forward);
					owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.normalParameters.midfieldersPlayersRoot.min, GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.normalParameters.midfieldersPlayersRoot.max, ref min, ref max, owner.Goal.Position, owner.Goal.transform.forward, owner.Side);
					owner.Formation.midfieldersRootRegionsRoot.transform.position = owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.normalDefendingComponentParameters.attackersAndMidfieldersDistance, min, max, owner.Formation.attackersRoot.transform.position, owner.Opponents.Goal.transform.forward);
					owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.normalParameters.defendingPlayersRoot.min, GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.normalParameters.defendingPlayersRoot.max, ref min, ref max, owner.Goal.Position, owner.Goal.transform.forward, owner.Side);
					owner.Formation.defendersRootRegionsRoot.transform.position = owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.normalDefendingComponentParameters.midfieldersAndDefendersDistance, min, max, owner.Formation.midfieldersRootRegionsRoot.transform.position, owner.Opponents.Goal.transform.forward);
				}

				else if(owner.Defence == Defence.high) {
					owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.highParameters.attackingPlayersRoot.min, GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.highParameters.attackingPlayersRoot.max, ref min, ref max, owner.Goal.Position, owner.Goal.transform.forward, owner.Side);
					owner.Formation.attackersRoot.transform.position = owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.highDefendingComponentParameters.ballAndAttackersDistance, min, max, Ball.Instance.Position, owner.Opponents.Goal.transform.forward);
					owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.highParameters.midfieldersPlayersRoot.min, GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.highParameters.midfieldersPlayersRoot.max, ref min, ref max, owner.Goal.Position, owner.Goal.transform.forward, owner.Side);
					owner.Formation.midfieldersRootRegionsRoot.transform.position = owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.highDefendingComponentParameters.attackersAndMidfieldersDistance, min, max, owner.Formation.attackersRoot.transform.position, owner.Opponents.Goal.transform.forward);
					owner.CalculateFormationZValues(GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.highParameters.defendingPlayersRoot.min, GameManager.Instance.MatchParameters.formationTacticsParameters.defendingParameters.highParameters.defendingPlayersRoot.max, ref min, ref max, owner.Goal.Position, owner.Goal.transform.forward, owner.Side);
					owner.Formation.defendersRootRegionsRoot.transform.position = owner.CalculatePositionZValue(GameManager.Instance.MatchParameters.formationTacticsParameters.formationTacticsComponentDistances.highDefendingComponentParameters.midfieldersAndDefendersDistance, min, max, owner.Formation.midfieldersRootRegionsRoot.transform.position, owner.Opponents.Goal.transform.forward);
				}
			}

			// Runs on every frame that does not switch to Attack, including frames where no branch
			// above moved anything.
			owner.Players.ForEach(x =>
				{
					x.HomePosition = x.FormationPositions.inGame.transform.position;
				}		
			);

			// Runs after HomePosition is refreshed, so waiting players get targets from this
			// frame's formation.
			owner.UpdateTargetsOfWaitingPlayers();
			owner.CalculateClosestPlayerToBall();
		}

		override public void Exit()
		{
			base.Exit();


			// Restores the positions saved in Enter, so the next state starts from the formation's
			// unshifted layout.
			owner.Formation.attackersRoot.transform.position = attackersRootStartPosition;
			owner.Formation.defendersRootRegionsRoot.transform.position = defendersRootStartPosition;
			owner.Formation.midfieldersRootRegionsRoot.transform.position = midfieldersRootStartPosition;
		}
	}
}
