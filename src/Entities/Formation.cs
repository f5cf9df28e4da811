/*
 * Holds a formation's setup: its enum identity and display data, plus Inspector-assigned roots for
 * attacking, corner-kick, defensive, midfield, in-game and kick-off positions. Awake caches its
 * own GameObject and Transform for the accessor methods. The seven `Chosen…` properties only store
 * region objects that other code picks and sets.
 */
using UnityEngine;
using UnityEngine.UI;
using ByTheTale.StateMachine;
using Managers;
using Others;

namespace Entities
{
    public class Formation : MonoBehaviour
    {

        /// <summary>
        /// Hides the inherited Unity `name` inside this class, so `name` here is the enum, not the
        /// GameObject's name.
        /// </summary>
        public Others.Enums.Formation name;
        public string alternateName;
        public Sprite formationSprite;
        public Transform attackersRoot;
        public Transform cornerKickRoot;
        public Transform defendersRootRegionsRoot;
        public Transform inGameRoot;
        public Transform midfieldersRootRegionsRoot;
        public Transform kickOffRoot;

        GameObject formationGameObject;
        Transform formationTransform;

        GameObject chosenAttackingRegionsDefensiveThird;
        GameObject chosenAttackingRegionsMiddleThird;
        GameObject chosenAttackingRegionsAttackingThird;

        GameObject chosenCornerKickRegions;

        GameObject chosenDefendingRegionsDefensiveThird;
        GameObject chosenDefendingRegionsMiddleThird;
        GameObject chosenDefendingRegionsAttackingThird;

        //
        // ────────────────────────────────────────────────────────────────── I ──────────
        //   :::::: M E T H O D S : :  :   :    :     :        :          :
        // ────────────────────────────────────────────────────────────────────────────
        //

        void Awake()
        {
            // The `GameObject()` and `Transform()` accessors return null until this has run.
            formationGameObject = gameObject;
            formationTransform = transform;
        }


        //
        // ────────────────────────────────────────────────────────── I ──────────
        //   :::::: A C C E S S O R S : :  :   :    :     :        :          :
        // ────────────────────────────────────────────────────────────────────
        //

        public GameObject GameObject() { return formationGameObject; }

        public Transform Transform() { return formationTransform; }

        /// <summary>
        /// Plain storage with no validation: null is allowed and nothing here reads it.
        /// </summary>
        public GameObject ChosenAttackingRegionsDefensiveThird { get { return chosenAttackingRegionsDefensiveThird; } set { chosenAttackingRegionsDefensiveThird = value; } }

        public GameObject ChosenAttackingRegionsMiddleThird { get { return chosenAttackingRegionsMiddleThird; } set { chosenAttackingRegionsMiddleThird = value; } }

        public GameObject ChosenAttackingRegionsAttackingThird { get { return chosenAttackingRegionsAttackingThird; } set { chosenAttackingRegionsAttackingThird = value; } }

        public GameObject ChosenCornerKickRegions { get { return chosenCornerKickRegions; } set { chosenCornerKickRegions = value; } }

        public GameObject ChosenDefendingRegionsDefensiveThird { get { return chosenDefendingRegionsDefensiveThird; } set { chosenDefendingRegionsDefensiveThird = value; } }

        public GameObject ChosenDefendingRegionsMiddleThird { get { return chosenDefendingRegionsMiddleThird; } set { chosenDefendingRegionsMiddleThird = value; } }

        public GameObject ChosenDefendingRegionsAttackingThird { get { return chosenDefendingRegionsAttackingThird; } set { chosenDefendingRegionsAttackingThird = value; } }

    }

}
