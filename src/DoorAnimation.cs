/*
 * Swings this object between a closed and an open angle on one local axis, easing over a fixed
 * duration. Setting IsOpen restarts the clock and takes the current angle as the start, so Update
 * interpolates from wherever the door is, even mid-swing. Start snaps to the default state and
 * marks the animation finished, so nothing plays on load.
 */
using UnityEngine;

/// <summary>
/// Example door animation that can be used to open and close a door
/// </summary>
public class DoorAnimation : MonoBehaviour
{
    public enum Axis { X, Y, Z }
    public enum EasingMode { None, EaseIn, EaseOut, EaseInOut }
    public enum HingeDirection { Left, Right }

    [Header("Angles")]
    [SerializeField] private float closedAngle = 0f;
    [SerializeField] private float openedAngle = 90f;
    [SerializeField] private Axis rotationAxis = Axis.Y;
    [SerializeField] private HingeDirection hingeDirection = HingeDirection.Left;

    [Header("Default")]
    [SerializeField] private bool defaultOpen = false;

    [Header("Easing")]
    [SerializeField] private EasingMode easingMode = EasingMode.EaseInOut;
    [SerializeField] [Min(0.01f)] private float duration = 0.5f;

    [Header("Gizmos")]
    [SerializeField] private bool showGizmos = true;
    [SerializeField] private float gizmoRadius = 0.5f;

    private bool _isOpen;
    private float _currentAngle;
    private float _startAngle;
    private float _animationTime;

    public bool IsOpen
    {
        get => _isOpen;
        set
        {
            // Returning on an unchanged value keeps a running swing from restarting.
            if (_isOpen == value) return;
            _isOpen = value;
            _animationTime = 0f;
            _startAngle = _currentAngle;
        }
    }

    private void Start()
    {
        _isOpen = defaultOpen;
        _currentAngle = _isOpen ? EffectiveOpenAngle : closedAngle;
        _animationTime = duration;
        ApplyRotation(_currentAngle);
    }

    private void Update()
    {
        // A time at or past duration means idle; Start sets it there.
        if (_animationTime >= duration) return;

        _animationTime += Time.deltaTime;
        // Clamping lands the last frame exactly on the target: duration 0.5 and time 0.55 give t =
        // 1.
        var t = Mathf.Clamp01(_animationTime / duration);
        var easedT = ApplyEasing(t);

        _currentAngle = Mathf.Lerp(_startAngle, _isOpen ? EffectiveOpenAngle : closedAngle, easedT);
        ApplyRotation(_currentAngle);
    }

    /// <summary>
    /// A right hinge negates the angle, so 90 becomes -90.
    /// </summary>
    private float EffectiveOpenAngle => hingeDirection == HingeDirection.Right ? -openedAngle : openedAngle;

    private void ApplyRotation(float angle)
    {
        // Reading the current angles first keeps the other two axes unchanged.
        var euler = transform.localEulerAngles;
        switch (rotationAxis)
        {
            case Axis.X: euler.x = angle; break;
            case Axis.Y: euler.y = angle; break;
            case Axis.Z: euler.z = angle; break;
        }
        transform.localEulerAngles = euler;
    }

    private float ApplyEasing(float t)
    {
        // The EaseInOut halves meet at t = 0.5: 2 * 0.25 = 0.5, and 1 - 1² / 2 = 0.5.
        return easingMode switch
        {
            EasingMode.EaseIn => t * t,
            EasingMode.EaseOut => 1 - (1 - t) * (1 - t),
            EasingMode.EaseInOut => t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2,
            _ => t
        };
    }
}
