/*
 * Finds the object tagged "Ball" at start, places the camera beside it and aims it at the point on
 * the ground below it. After that, each LateUpdate, while autoFollowTarget is set, the camera
 * eases toward a point offset from the target and clamped to the min/max X and Z bounds. SetTarget
 * swaps the followed transform, and ResetCameraHeight changes the height the camera eases toward.
 */
using Entities;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    Transform target;
    Vector3 toTargert;
    Vector3 startPos;
    Quaternion startRotation;

    public float distance = 20.0f;
    public float height = 15.0f;
    public float cameraFollowSpeed = 2f;

    public float maxDisplacementInX;
    public float maxDisplacementInZ;
    float wantedHeight;
    public bool autoFollowTarget;
    public float minZpos;
    public float maxZPos;
    public float minXpos;
    public float maxXPos;
    float transformXPos;
    float transformZPos;

    // Start is called before the first frame update
    void Start()
    {
        InitilizeCam();
    }

    public void InitilizeCam()
    {
        target = GameObject.FindGameObjectWithTag("Ball").transform;
        // X is set to distance itself, not to the target's X plus distance. With distance 20 and
        // the target at z -5, the camera goes to (20, y, -5).
        transform.position = new Vector3(this.distance, transform.position.y, target.position.z);
        startPos = transform.position;
        this.toTargert = target.position - transform.position;
        this.toTargert = target.position;
        // Zeroing y makes LookAt aim at the ground point under the target rather than at the
        // target itself.
        this.toTargert.y = 0;
        transform.LookAt(toTargert);
        wantedHeight = this.height;
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the target's movement in this frame is already
    /// applied.
    /// </summary>
    void LateUpdate()
    {

        if (autoFollowTarget)
        {
            transformXPos = Mathf.Clamp(target.position.x + this.distance, minXpos, maxXPos);
            transformZPos = Mathf.Clamp(target.position.z, minZpos, maxZPos);
            // The Lerp factor is deltaTime times the speed. At 60 fps and a speed of 2 it is about
            // 0.033, so each frame closes roughly 3% of the remaining gap. A factor above 1 is
            // clamped, which snaps the camera to the point.
            transform.position = Vector3.Lerp(transform.position, new Vector3(transformXPos, wantedHeight, transformZPos), Time.deltaTime * cameraFollowSpeed);
        }
        else
        {

        }

    }

    public void ResetCameraHeight(float newHeight)
    {
        this.wantedHeight = newHeight;
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }
}
