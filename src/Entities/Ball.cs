using UnityEngine;

namespace Entities
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(SphereCollider))]
    public class Ball : MonoBehaviour
    {

        //
        // ────────────────────────────────────────────────────────────────── I ──────────
        //   :::::: P R O P E R T I E S : :  :   :    :     :        :          :
        // ────────────────────────────────────────────────────────────────────────────
        //

        public GameObject ballMesh;
        /// <summary>
        /// Ground deceleration in units per second squared. It is kept at or below zero, so the
        /// formulas below treat it as slowing the ball.
        /// </summary>
        [SerializeField] [Range(-5f, 0f)] float friction = -5f;
        /// <summary>
        /// Set by each Ball's Awake, so with several balls the last one to wake is Instance.
        /// </summary>
        static Ball instance;

        Player owner;
        Vector3 oldPosition;
        float ballRadius;
        int groundMask;
        RaycastHit hit;
        Rigidbody rigidbodyComponent;
        SphereCollider sphereCollider;
        Transform transformComponent;
        public Transform topTargetPosition, middleTargetPosition;
        Vector3 frictionVector;
        Vector3 toTarget = new Vector3();
        Vector3 toTargetXZ = new Vector3();
        Vector3 tempVec;
        float tempFloat;
        float maxVelocity;
        //
        // ──────────────────────────────────────────────────────────── I ──────────
        //   :::::: M E T H O D S : :  :   :    :     :        :          :
        // ──────────────────────────────────────────────────────────────────────
        //

        void Awake()
        {

            instance = this;
            ballRadius = GetComponent<SphereCollider>().radius;
            groundMask = LayerMask.GetMask("Ground");
            rigidbodyComponent = GetComponent<Rigidbody>();
            sphereCollider = GetComponent<SphereCollider>();
            transformComponent = GetComponent<Transform>();

        }

        void FixedUpdate()
        {

            // Friction (slow ball down over time.)
            if (Physics.Raycast(transformComponent.position + ballRadius * Vector3.up, Vector3.down, out hit, ballRadius + 0.05f, groundMask))
            {
                // Friction applies only when the ray hits the Ground layer, so a ball in the air
                // keeps its horizontal speed. Normalizing before dropping y gives a partly
                // vertical velocity less than full friction: (3, 4, 0) becomes (0.6, 0, 0), so the
                // force is 0.6 * friction. A ball at rest gets no force.
                frictionVector = RigidbodyComponent().velocity.normalized;
                frictionVector.y = 0;
                RigidbodyComponent().AddForce(frictionVector * friction, ForceMode.Acceleration);
            }

        }

        public Vector3 AddNoiseToKick(Vector3 origin, Vector3 destination, float kickingAccuracy)
        {

            // kickingAccuracy operates from 0 to 1, 0 is more error distance.

            Vector3 direction = destination - origin;
            // The returned point lies at origin.y, since the deviation turns only in the XZ plane.
            // The angle scales with the destination's distance from the world origin: accuracy
            // 0.8, random 0.5 and magnitude 20 give 0.2 * 0.5 * 20 = 2 degrees. Accuracy 1 gives
            // none.
            direction.y = 0;
            //Calculate the maximum amount of degrees the kick should stray from
            //the target. When kickingAccuracy is maximal, this value is zero
            float maxDeviationErrorInDegrees = (1 - kickingAccuracy) * Random.Range(-1f, 1f) * destination.magnitude;

            //Rotate the shooting force by the error amount in a random direction
            //The Up vector means the deviation will happen in the XZ plane
            direction = Quaternion.AngleAxis(maxDeviationErrorInDegrees, Vector3.up) * direction;

            return origin + direction;

        }

        public void ChildBallToTransform(Transform parent)
        {

            // Acts on Instance, which need not be this ball.
            Instance.Transform.parent = parent;

        }

        public void DetachBallFromParent()
        {

            Instance.Transform.parent = null;

        }
        // Find the needed initial velocity (power) to reach destination given the max time given
        public Vector3 FindLaunchPassVector(Vector3 startPos, Vector3 dest, float maxPower, float time)
        {

            toTarget = dest - startPos;
            toTargetXZ = toTarget;
            toTargetXZ.y = 0;  // Pure distance, without height to factor in. Just X and Z.
            // Horizontal speed is distance / time capped at maxPower. Covering 20 units in 2 s
            // needs 10; with maxPower 8 the ball arrives late. Ground friction is not applied in
            // the air.
            toTargetXZ = toTargetXZ.normalized * Mathf.Clamp((toTargetXZ.magnitude / time), 0, maxPower);

            // Neutralize gravity value.
            return new Vector3(toTargetXZ.x, (toTarget.y / time) + 0.5f * Physics.gravity.magnitude * time, toTargetXZ.z);

        }

        // Find power needed to arrive at dest with finalVelocity (Vf^2 = Vi^2 + 2*a*d; a = friction; d = distance)
        public float FindPower(Vector3 startPos, Vector3 dest, float finalVelocity)
        {
            // Vi = sqrt(Vf^2 - 2a*d) (a = friction; d = distance)
            return Mathf.Sqrt(Mathf.Pow(finalVelocity, 2) - 2 * friction * Vector3.Distance(startPos, dest));
        }

        // Find power needed to arrive at dest with finalVelocity (Vf^2 = Vi^2 + 2*a*d; a = friction; d = distance)
        public float FindPower(Vector3 startPos, Vector3 dest, float finalVelocity, float maxPower)
        {
            // Vi = sqrt(Vf^2 - 2a*d) (a = friction; d = distance)
            var power = Mathf.Sqrt(Mathf.Pow(finalVelocity, 2) - 2 * friction * Vector3.Distance(startPos, dest));
            // Friction -5, distance 10 and finalVelocity 2 give sqrt(4 + 100) ≈ 10.2. Distance is
            // 3D, so a height difference counts. When capped at maxPower, the ball arrives slower
            // than finalVelocity or stops short.
            return Mathf.Clamp(power, 0, maxPower);
        }

        // Vf^2 = Vi^2 + 2a*d, d = |Vf^2 - Vi^2| / 2a, where d is distance, Vf is final velocity, Vi is initial and a is friction
        public Vector3 FuturePosition(Vector3 startPos, Vector3 dir, float power, float arriveVelocity)
        {

            // Distance until speed falls from power to arriveVelocity: power 10, arrive 0 and
            // friction -5 give 100 / 10 = 10 units. dir is not normalized here, so pass a unit
            // vector. Friction 0 makes the division infinite.
            return startPos + dir * Mathf.Abs((Mathf.Pow(arriveVelocity, 2) - Mathf.Pow(power, 2)) / (2 * friction));

        }


        public void Kick(Player.KickData data)
        {
            if (data.ballKickType == Others.Enums.BallKickType.shortBall)
            {
                // Position has y = 0, so a destination at ground height gives a flat pass. The new
                // velocity replaces whatever the ball had.
                var direction = data.destination - Position;
                RigidbodyComponent().velocity = direction.normalized * data.power;
            }
            else
            {
                // Other kicks are lobbed with data.time as flight time. The start is Position,
                // measured from y = 0 rather than the ball's actual height.
                RigidbodyComponent().velocity = FindLaunchPassVector(Position, data.destination, data.power, data.time);
            }

        }

        public void Kick(Vector3 dir, float power)
        {

            // An impulse adds to the current velocity, changing it by power / mass.
            rigidbodyComponent.AddForce(dir.normalized * power, ForceMode.Impulse);

        }

        // Time = [-Vi + sqrt(Vi^2 + 2a*d)] / a, where Vi is initial velocity, a is friction value and d is distance to travel/cover
        // Returns -1 if the ball doesn't cover the distance
        public float TimeToCoverDistance(Vector3 from, Vector3 to, float initialVel)
        {

            // Avoids dividing by zero friction; here initialVel 0 gives infinity.
            if (friction == 0)
            {
                return Vector3.Distance(from, to) / initialVel;
            }
            // From d = Vi*t + a*t²/2. A non-positive term means friction stops the ball before it
            // covers d.
            float sqrtTerm = Mathf.Pow(initialVel, 2) + 2 * friction * Vector3.Distance(from, to);
            if (sqrtTerm <= 0)
            {
                return -1;
            }
            // Vi 10, d 5 and friction -5 give (sqrt(100 - 50) - 10) / -5 ≈ 0.59 s.
            return ((Mathf.Sqrt(sqrtTerm)) - initialVel) / friction;

        }

        public void Trap()
        {

            // Clears spin as well, so the ball does not roll on after being stopped.
            rigidbodyComponent.angularVelocity = Vector3.zero;
            rigidbodyComponent.velocity = Vector3.zero;

        }

        //
        // ────────────────────────────────────────────────────────── I ──────────
        //   :::::: A C C E S S O R S : :  :   :    :     :        :          :
        // ────────────────────────────────────────────────────────────────────
        //

        public Rigidbody RigidbodyComponent()
        {

            return rigidbodyComponent;

        }
        public Transform MiddleTargetPosition()
        {

            return middleTargetPosition;

        }
        public Transform Transform
        {
            get
            {
                return transformComponent;
            }
        }

        public Transform TopTargetPosition()
        {

            return topTargetPosition;

        }

        public static Ball Instance
        {
            get
            {
                return instance;
            }
        }

        public Vector3 OldPosition
        {
            get
            {
                return oldPosition;
            }
            set
            {
                oldPosition = value;
            }
        }

        public Vector3 Position
        {
            get
            {
                // Flattened to y = 0 for ground distances. The setter writes the full vector, so
                // reading it back drops the height.
                return new Vector3(transformComponent.position.x, 0, transformComponent.position.z);
            }
            set
            {
                transformComponent.position = value;
            }
        }

        public SphereCollider SphereCollider
        {
            get
            {
                return sphereCollider;
            }
        }

        public float TempFloat
        {
            get
            {
                return tempFloat;
            }
            set
            {
                tempFloat = value;
            }
        }

        public Player Owner
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }

    }
}
