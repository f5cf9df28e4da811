/*
 * Holds the formations set in the Inspector and looks one up by its enum name. Awake publishes the
 * component through the static Instance so other code can make the lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using Entities;
using Others.Enums;
using Others;
namespace Managers
{
    public class FormationManager : MonoBehaviour
    {
        #region Serialize Fields
        [SerializeField]
        List<Entities.Formation> formations = new List<Entities.Formation>();
        #endregion

        #region Properties
        private static FormationManager instance;
        public static FormationManager Instance { get => instance; set => instance = value; }
        #endregion

        #region Methods
        private void Awake()
        {
            Instance = this;
        }

        public Entities.Formation GetFormation(Others.Enums.Formation formationName)
        {
            // Returns the first match in list order, or the type's default when no entry has that
            // name.
            return formations.Find(x => x.name == formationName);
        }
        #endregion
    }
}
