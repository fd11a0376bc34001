using UnityEngine;

/// <summary>
/// The range camera: keeps the behaviour, the target and the cut that the game asks for. Nothing is
/// rendered here.
/// </summary>
public class CGolfCamera : MonoBehaviour
{
    public enum CAMERA_BEHAVIOR
    {
        CAMERA_FOLLOW_BEHIND_BALL,
        CAMERA_45_DEGREES,
        CAMERA_45_DEGREES_ZOOM,
        CAMERA_STATIC_USER_PERSPECTIVE
    }

    public CAMERA_BEHAVIOR Behavior { get; private set; }
    public GameObject Target { get; private set; }
    public bool IsLookingAtTarget { get; private set; }
    public bool IsStaticCutBehindBall { get; private set; }
    public bool IsLateCut { get; private set; }
    public Vector3 StaticCutPosition { get; private set; }

    public void SetTarget(GameObject target)
    {
        Target = target;
    }

    public void SetCameraBehavior(CAMERA_BEHAVIOR behavior)
    {
        Behavior = behavior;
        IsStaticCutBehindBall = false;
    }

    /// <summary>
    /// A still camera behind the point where the ball comes to rest, cut to late or at once.
    /// </summary>
    public void SetBehaviorStaticCutBehindBall(bool isLateCut, Vector3 restingPosition)
    {
        IsStaticCutBehindBall = true;
        IsLateCut = isLateCut;
        StaticCutPosition = restingPosition;
    }

    public void LookAtTarget(bool lookAt)
    {
        IsLookingAtTarget = lookAt;
    }
}
