/*
 * Holds two tunable values, a ball control distance and a maximum kick power, and exposes the last
 * awakened component through a static Instance. The Range attributes bound only Inspector edits;
 * the setters store any value unchanged.
 */
using UnityEngine;

namespace Others
{
    public class Parameters : MonoBehaviour
    {
        [SerializeField, Range(0.1f, 1.0f)]
        private float ballControlDistanceSq;

        [SerializeField, Range(1.0f, 50.0f)]
        private float maxKickPower = 5.0f;

        private static Parameters instance;

        public float BallControlDistanceSq
        {
            get { return ballControlDistanceSq; }
            set { ballControlDistanceSq = value; }
        }
        public float MaxKickPower
        {
            get { return maxKickPower; }
            set { maxKickPower = value; }
        }
        public static Parameters Instance
        {
            get { return instance; }
            set { instance = value; }
        }
        private void Awake()
        {
            instance = this;
        }
    }
}
