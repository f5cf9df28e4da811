/*
 * Moves a Rigidbody each physics step by adding up weighted steering forces from a
 * SteeringBehaviours component, then turns it toward a look target on the horizontal plane. Awake
 * caches only the Rigidbody, and Init fetches the SteeringBehaviours reference, so Init must run
 * before the first FixedUpdate. Each step resets acceleration, lets SumForces add the enabled
 * behaviours, flattens and integrates the result, clamps velocity, moves the body and rotates it.
 * Callers set flags, weights and targets through the properties, and StopAllSteeringBehaviours
 * clears them together.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SteeringBehaviours))]
public class SteeringBehavioursController : MonoBehaviour 
{
    /// <summary>
    /// A behaviour adds force in SumForces only when its can flag is true, and its weight scales
    /// that force, so a zero weight removes it.
    /// </summary>
    [SerializeField] private float arriveWeight;
    [SerializeField] private float avoidCollisionsWeight;
    [SerializeField] private float avoidWeight;
    [SerializeField] private float steeringForce;
    [SerializeField] private float pursuitWeight;
    [SerializeField] private float seekWeight;
    [SerializeField] private float seperationWeight;
    /// <summary>
    /// Init overwrites this, so the Inspector value lasts only until Init runs.
    /// </summary>
    [SerializeField] private float seperationDistance;
    [SerializeField] private float collisionAvoidanceForce;
    [SerializeField] private float lookAheadSq;
    [SerializeField] private float slowingRadius;
    

    private bool canArrive;
    private bool canAvoidCollisions;
    private bool canPursuit;
    private bool canSeek;
    private bool canSeperate;
    private bool canTrackTarget;

    private Rigidbody rigidBodyComponent;
    private SteeringBehaviours steeringBehaviours;

    private Vector3 position;
    private Vector3 lookTarget;
    private Vector3 steeringTarget;
    private Vector3 targetVelocity;

    private void Awake()
    {
        rigidBodyComponent = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        // Acceleration is rebuilt from zero each step, so forces never carry over from one step to
        // the next.
        steeringBehaviours.Acceleration = Vector3.zero;
        SumForces();
        // Dropping y keeps movement on the horizontal plane whatever the behaviours return.
        steeringBehaviours.Acceleration = new Vector3( steeringBehaviours.Acceleration.x, 0.0f, steeringBehaviours.Acceleration.z );
        steeringBehaviours.Velocity += steeringBehaviours.Acceleration;
        // Example: with MaxSpeed 5, a velocity of (4, 0, 4) has a length of about 5.66 and is
        // scaled back to length 5 in the same direction.
        steeringBehaviours.Velocity = Vector3.ClampMagnitude( steeringBehaviours.Velocity, steeringBehaviours.MaxSpeed );
        // Inside FixedUpdate, Time.deltaTime equals the fixed timestep.
        rigidBodyComponent.MovePosition( Position + steeringBehaviours.Velocity * Time.deltaTime);
        TrackLookTarget();
    }

    /// <summary>
    /// Fetches and initialises SteeringBehaviours, then replaces the serialized separation distance
    /// with the given one.
    /// </summary>
    public void Init( float maxSpeed, float playerSeperationDistance )
    {
        steeringBehaviours = GetComponent<SteeringBehaviours>();
        steeringBehaviours.Init( maxSpeed );
        seperationDistance = playerSeperationDistance;
    }

    /// <summary>
    /// Draws three rays from one unit above the object, each MaxSpeed long: blue for current
    /// velocity, red for desired velocity, green for facing. A zero vector stays zero when
    /// normalized, so its ray has no length.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawRay(Position + Vector3.up, steeringBehaviours.Velocity.normalized * steeringBehaviours.MaxSpeed);
        
        Gizmos.color = Color.red;
        Gizmos.DrawRay(Position + Vector3.up, steeringBehaviours.DesiredVelocity.normalized * steeringBehaviours.MaxSpeed);

        Gizmos.color = Color.green;
        Gizmos.DrawRay(Position + Vector3.up, transform.forward * steeringBehaviours.MaxSpeed);
    }

    /// <summary>
    /// Disabled behaviours are not called at all, and because the forces are only added, their
    /// order does not change the sum.
    /// </summary>
    public void SumForces()
    {
        if ( canArrive  )
        {
            steeringBehaviours.Acceleration += steeringBehaviours.Arrive( Position, steeringTarget, steeringForce, slowingRadius ) * arriveWeight;
        }

        if ( canAvoidCollisions )
        {
            steeringBehaviours.Acceleration += steeringBehaviours.AvoidCollision( Position, collisionAvoidanceForce, lookAheadSq ) * avoidCollisionsWeight;
        }
      
        if ( canSeek  )
        {
            steeringBehaviours.Acceleration += steeringBehaviours.Seek( Position, steeringTarget, steeringForce, 0f) * seekWeight;
        }
        
        if ( canSeperate )
        {
            steeringBehaviours.Acceleration += steeringBehaviours.Seperation( seperationDistance ) * seperationWeight;
        }

        if ( canPursuit )
        {
            steeringBehaviours.Acceleration += steeringBehaviours.Pursuit( Position, steeringTarget, targetVelocity, steeringForce, 0f) * pursuitWeight;
        }
    }

    /// <summary>
    /// Zeroes five weights and five flags and stops motion. If a flag is enabled again afterwards,
    /// that behaviour adds no force until its weight is set again.
    /// </summary>
    public void StopAllSteeringBehaviours()
    {
        arriveWeight = 0.0f;
        avoidCollisionsWeight = 0.0f;
        pursuitWeight = 0f;
        seekWeight = 0f;
        seperationWeight = 0f;
        
        canArrive = false;
        canAvoidCollisions = false;
        canPursuit = false;
        canSeek = false;
        canSeperate = false;

        Velocity = Vector3.zero;
    }

    /// <summary>
    /// Turns around the vertical axis only, covering 6 × deltaTime of the remaining angle on each
    /// call; with a 0.02 s step that is 12 percent.
    /// </summary>
    public void TrackLookTarget()
    {
        Vector3 dir = (lookTarget - Position).normalized;
        dir.y = 0.0f;
        
        // Skips rotation when the flattened direction is near zero. For example, a target straight
        // overhead gives (0, 1, 0), which becomes (0, 0, 0) and cannot be passed to LookRotation.
        if ( dir.sqrMagnitude > 0.001f )
        {
            rigidBodyComponent.MoveRotation( Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( dir ), 6 * Time.deltaTime ));
        }
    }

    /// <summary>
    /// Works like the parameterless overload, with the caller's turn rate in place of 6.
    /// </summary>
    public void TrackLookTarget( float turnSpeed )
    {
        Vector3 dir = (lookTarget - Position).normalized;
        dir.y = 0.0f;
        
        if ( dir.sqrMagnitude > 0.001f )
        {
            rigidBodyComponent.MoveRotation( Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( dir ), turnSpeed  * Time.deltaTime ));
        }
    }

    /// <summary>
    /// FixedUpdate clamps velocity to this value.
    /// </summary>
    public float MaxSpeed
    {
        get => steeringBehaviours.MaxSpeed;
        set => steeringBehaviours.MaxSpeed = value;
    }

    public List<Transform> CollisionAvoidanceEntities
    {
        get { return steeringBehaviours.CollisonAvoidanceEntities; }
        set { steeringBehaviours.CollisonAvoidanceEntities = value; }
    }

    public List<Transform> SeperationEntities
    {
        get { return  steeringBehaviours.seperationEntities; }
        set { steeringBehaviours.seperationEntities = value; }
    }

    /// <summary>
    /// The setter writes the transform directly rather than going through MovePosition.
    /// </summary>
    public Vector3 Position
    {
        get => transform.position;
        set => transform.position = value;
    }

    /// <summary>
    /// This point is passed to Arrive, Seek and Pursuit.
    /// </summary>
    public Vector3 SteeringTarget
    {
        get { return steeringTarget; }
        set { steeringTarget = value; }
    }

    public Vector3 Velocity
    {
        get { return  steeringBehaviours.Velocity; }
        set { steeringBehaviours.Velocity = value; }
    }

    public float ArriveWeight
    {
        get { return arriveWeight; }
        set { arriveWeight = value; }
    }

    public float SeekWeight
    {
        get { return  seekWeight; }
        set { seekWeight = value; }
    }

    public bool CanArrive
    {
        get { return canArrive; }
        set { canArrive = value; }
    }

    public bool CanSeek
    {
        get { return canSeek; }
        set { canSeek = value; }
    }

    public Vector3 LookTarget
    {
        get { return lookTarget; }
        set { lookTarget = value; }
    }

    public float AvoidWeight
    {
        get => avoidWeight;
        set => avoidWeight = value;
    }

    public float CollisionAvoidanceForce
    {
        get => collisionAvoidanceForce;
        set => collisionAvoidanceForce = value;
    }

    public float LookAheadSq
    {
        get => lookAheadSq;
        set => lookAheadSq = value;
    }

    public bool CanAvoidCollisions
    {
        get => canAvoidCollisions;
        set => canAvoidCollisions = value;
    }

    public bool CanTrackTarget
    {
        get => canTrackTarget;
        set => canTrackTarget = value;
    }

    public float SteeringForce
    {
        get => steeringForce;
        set => steeringForce = value;
    }

    public bool CanPursuit
    {
        get => canPursuit;
        set => canPursuit = value;
    }

    public Vector3 TargetVelocity
    {
        get => targetVelocity;
        set => targetVelocity = value;
    }

    public float PursuitWeight
    {
        get => pursuitWeight;
        set => pursuitWeight = value;
    }

    public float SeperationWeight
    {
        get => seperationWeight;
        set => seperationWeight = value;
    }

    public bool CanSeperate
    {
        get => canSeperate;
        set => canSeperate = value;
    }

    public float SeperationDistance
    {
        get => seperationDistance;
        set => seperationDistance = value;
    }

    public float AvoidCollisionsWeight
    {
        get => avoidCollisionsWeight;
        set => avoidCollisionsWeight = value;
    }
}
