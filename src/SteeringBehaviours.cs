using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
public class SteeringBehaviours : MonoBehaviour {
    private float maxSpeed;
    private Vector3 acceleration;
    private Vector3 desiredVelocity;
    /// <summary>
    /// The behaviours read velocity but never update it, so the caller keeps it current through
    /// Velocity.
    /// </summary>
    private Vector3 velocity;

    // Entita per cui si deve evitare una collisione
    public List<Transform> collisonAvoidanceEntities = new List<Transform>();

    // Entita da cui allontanarsi
    public List<Transform> seperationEntities = new List<Transform>();

    #region Init

    /// <summary>
    /// maxSpeed stays 0 until set here, and Pursuit divides by it.
    /// </summary>
    public void Init(float maxSpeed) {
        this.maxSpeed = maxSpeed;
    }

    #endregion

    #region V - Behaviours

    /// <summary>
    /// Insegue il target e si ferma nell'ultimo nodo del percorso o davanti ad un 
    /// ostacolo invalicabile.
    /// </summary>
    public Vector3 Arrive(Vector3 position, Vector3 target, float steeringForce, float slowingRadius) {
        return Seek(position, target, steeringForce, slowingRadius);
    }

    /// <summary>
    /// Evita le altre entita/ostacoli
    /// </summary>
    public Vector3 AvoidCollision(Vector3 position, float avoidanceForceMagnitude, float seeAhead) {
        // seeAhead is a squared distance, since it is matched against SqrMagnitude below, so the
        // probe point sits sqrt(seeAhead) ahead. For example, seeAhead 16 looks 4 units ahead.
        Vector3 ahead = position + velocity.normalized * Mathf.Sqrt(seeAhead);

        Transform mostThreatening = null;

        // Find the most threatening enemy
        mostThreatening = (from x in collisonAvoidanceEntities // Foreach in enemies
                           orderby Vector3.Distance(x.position, position) // Order by distance from closest to farthest
                           select x).ToList().FirstOrDefault( // Foreach enemy in the list you already ordered, return the first enemy that completes the condition
          x => Vector3.Dot(velocity.normalized, (x.position - position).normalized) > 0 &&
          Vector3.SqrMagnitude(x.position - position) <= seeAhead);

        Vector3 avoidanceForce = Vector3.zero;
        if (mostThreatening != null) {
            Vector3 toEnemy = mostThreatening.position - position;

            // Prendo l'ostacolo piu minaccioso e controllo la sua locazione
            // Questa cosa serve a evitare ostacoli laterali
            if (Vector3.Dot(toEnemy.normalized, (velocity).normalized) > 0.95f) {
                float angleDir = Others.Utilities.AngleDir(velocity, toEnemy, Vector3.up);
                if (angleDir == -1) {
                    toEnemy = Quaternion.Euler(0, 30, 0) * toEnemy;
                }
                else if (angleDir == 1) {
                    toEnemy = Quaternion.Euler(0, -30, 0) * toEnemy;
                }
                else if (angleDir == 0) {
                    if (Random.value <= 0.5f) {
                        toEnemy = Quaternion.Euler(0, 30, 0) * toEnemy;
                    }
                    else {
                        toEnemy = Quaternion.Euler(0, -30, 0) * toEnemy;
                    }
                }
                ahead = position + toEnemy;
            }

            // This points from the obstacle to the probe point, so the push steers away from it.
            avoidanceForce = ahead - mostThreatening.position;

            avoidanceForce = avoidanceForce.normalized * avoidanceForceMagnitude;
        }
        else {
            avoidanceForce *= 0;
        }
        return avoidanceForce;
    }

    /// <summary>
    /// Insegue il target
    /// </summary>
    public Vector3 Seek(Vector3 position, Vector3 target, float steeringForce, float slowingRadius) {
        desiredVelocity = (target - position).normalized * maxSpeed;

        float distance = Vector3.Distance(position, target);
        if (distance < slowingRadius) {
            desiredVelocity = desiredVelocity.normalized * maxSpeed * (distance / slowingRadius);
        }

        // Steering is the change from current to desired velocity. Desired (5,0,0) with velocity
        // (3,0,0) gives (2,0,0).
        Vector3 seekingForce = desiredVelocity - velocity;
        return seekingForce;
    }

    /// <summary>
    /// Insegue il target calcolando prima la sua probabile posizione futura in base agli spostamenti
    /// e per la distanza che lo separa
    /// </summary>
    public Vector3 Pursuit(Vector3 position, Vector3 target, Vector3 velocity, float steeringForce, float slowingRadius) {
        float distance = Vector3.Distance(position, target); // Distanza fra noi e il bersaglio
        float prediction = distance / maxSpeed; // Predico la posizione tenendo conto della loro velocita e della distanza
        Vector3 futurePosition = target + velocity.normalized * prediction;

        Debug.DrawLine(position + Vector3.up, target + Vector3.up, Color.red);
        return Seek(position, futurePosition, steeringForce, slowingRadius);
    }

    public Vector3 Seperation(float seperationDistance) {
        Vector3 force = new Vector3();
        foreach (Transform seperationEntity in seperationEntities) {
            float distance = Vector3.Distance(seperationEntity.position, transform.position);
            if (distance <= seperationDistance) {
                Vector3 difference = transform.position - seperationEntity.position;
                // The push grows as entities get closer. With seperationDistance 4, a neighbour 1
                // unit away adds 4 and one 4 units away adds 1. A neighbour at the exact same
                // position gives a zero direction times an infinite factor.
                force += difference.normalized * (seperationDistance / distance);
            }
        }
        return force;
    }

    #endregion

    #region I - Getters/Setter

    public float MaxSpeed {
        get {
            return maxSpeed;
        }

        set {
            maxSpeed = value;
        }
    }

    public Vector3 Acceleration {
        get {
            return acceleration;
        }

        set {
            acceleration = value;
        }
    }

    public Vector3 Velocity {
        get {
            return velocity;
        }

        set {
            velocity = value;
        }
    }

    public Vector3 DesiredVelocity {
        get {
            return desiredVelocity;
        }

        set {
            desiredVelocity = value;
        }
    }

    public List<Transform> CollisonAvoidanceEntities {
        get {
            return collisonAvoidanceEntities;
        }

        set {
            collisonAvoidanceEntities = value;
        }
    }

    #endregion
}
