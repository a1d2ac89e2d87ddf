/*
 * Drives the character's Animator, particles, score text and sounds. Each physics step it measures
 * the move since the previous step, mirrors the sprite toward the motion and switches between idle
 * and walking. Public calls fire moods, sleep, score and failure feedback. Animator parameters are
 * addressed by name strings, so they must match the animator's own. DisableWalk halts the per-step
 * updates until EnableWalk is called.
 */
using MoreMountains.Feedbacks;
using Pathfinding;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(CharacterSounds))]
public class CharacterAnimation : MonoBehaviour {
    // II - Characteristics
    // -----------------------------------------
    [SerializeField] private float _idlePositionThreshold = 0.1f;

    // III - Dependencies
    #region Dependencies

    // unity
    [SerializeField] private Animator _animator;
    [SerializeField] private ParticleSystem _helpParticleSystem;
    [SerializeField] private ParticleSystem _sleepParticleSystem;
    [SerializeField] private TextMeshPro _score;

    [SerializeField] private MMFeedbacks _scoreFeedback;
    [SerializeField] private MMFeedbacks _failedFeedback;

    #endregion Dependencies

    // IV - Internal state
    #region State

    private CharacterSounds _sounds;
    /// <summary>
    /// Position at the end of the previous physics step; the distance to it is the movement used
    /// for facing and idle detection.
    /// </summary>
    private Vector2 _previousPosition;
    private bool _updateWalk = true;

    /// <summary>
    /// Walk Speed is this ratio times the AIPath maxSpeed: with a maxSpeed of 2 it comes to about
    /// 1.43.
    /// </summary>
    public const float AnimatorSpeedRatio = 0.71428573f;

    #endregion State

    #region AnimatorEnums

    // UpdateTweenStateGraph.state int value
    private enum AnimatorMovementState {
        /// <summary>
        /// Values written to the animator's State integer; UpdateAnimationState reads that integer
        /// back so it doesn't reset a state that is already set.
        /// </summary>
        Idle = 0,
        Walking = 1,
        Sleeping = 10
    }

    // TriggerMood.state int value
    private enum AnimatorMoodState {
        Happy = 1,
        Angry = 2,
        Help = 3,
        Ill = 4
    }

    #endregion AnimatorEnums

    #region Setups

    // IV - Methods
    #region Methods

    private void Awake() {
        // Seeding the previous position here makes the first step measure from the spawn point
        // instead of from the origin.
        _previousPosition = transform.position;

        LinkSoundsComponent();
        SetDefaultWalkSpeed();
    }

    #endregion Setups

    #region Updates

    private void FixedUpdate() {
        if (_updateWalk) {
            UpdateOrientation();
            UpdateAnimationState();
        }
        // Updated even while walking is disabled, so re-enabling does not count everything moved
        // in the meantime as one step.
        _previousPosition = transform.position;
    }

    #endregion Updates

    #region AnimatorProperties

    // Mood or expression
    // -------------------------------------------------------------
    public void Happy(bool loop = false) {
        TriggerMood(AnimatorMoodState.Happy, loop);
    }

    public void Angry(bool loop = false) {
        TriggerMood(AnimatorMoodState.Angry, loop);
    }

    public void Ill(bool loop = false) {
        TriggerMood(AnimatorMoodState.Ill, loop);
    }

    // Sleeping state
    // -------------------------------------------------------------
    public void Sleep() {
        _animator.SetBool("Sleeping", true);
        _sleepParticleSystem.Play();
        SetAnimatorState(AnimatorMovementState.Sleeping);
    }

    public void WakeUp() {
        _animator.SetBool("Sleeping", false);
        _sleepParticleSystem.Stop();
        SetAnimatorState(AnimatorMovementState.Idle);
    }

    // UI - Feedbacks
    // -------------------------------------------------------------
    public void Help(bool loop = false) {
        _helpParticleSystem.Play();
        TriggerMood(AnimatorMoodState.Help, loop);
    }

    public void ShowScore(int value) {
        _score.text = string.Format("+{0}", value);
        _scoreFeedback.PlayFeedbacks();

        _sounds.Score();
    }

    public void Failed() {
        _failedFeedback.PlayFeedbacks();
        _sounds.Fail();
    }

    public void EnableWalk() {
        _updateWalk = true;
        SetDefaultWalkSpeed();
    }

    public void DisableWalk() {
        SetWalkSpeed(0f);
        SetAnimatorState(AnimatorMovementState.Idle);
        _updateWalk = false;
    }

    public void SetWalkSpeed(float speed) {
        _animator.SetFloat("Walk Speed", speed);
    }

    // Characteristics
    // -------------------------------------------------------------
    public void End() {
        _sounds.StopFootsteps();
    }

    private void SetDefaultWalkSpeed() {
        var aiPath = GetComponent<AIPath>();

        if (aiPath != null) {
            SetWalkSpeed(AnimatorSpeedRatio * aiPath.maxSpeed);
        }
    }

    #endregion AnimatorProperties

    #region InternalMethods

    // Linking other components

    private void LinkSoundsComponent() {
        _sounds = GetComponent<CharacterSounds>();
    }

    private void SetAnimatorState(AnimatorMovementState state) {
        _animator.SetInteger("State", (int)state);
    }

    /// <summary>
    /// The trigger is named after the enum member, such as "Happy"; the loop flag is set first so
    /// it is in place when the trigger fires.
    /// </summary>
    private void TriggerMood(AnimatorMoodState mood, bool loop = false) {
        _animator.SetBool("Mood loop", loop);
        _animator.SetTrigger(mood.ToString());
    }

    private void UpdateOrientation() {
        var scale = transform.localScale;
        var dx = transform.position.x - _previousPosition.x;

        // A zero horizontal move keeps the current facing. Otherwise x scale takes dx's sign, so
        // dx = -0.2 with scale.x = 1 gives -1, which mirrors the sprite.
        if (dx != 0.0f) {
            transform.localScale = new Vector3(Mathf.Sign(dx) * Mathf.Abs(scale.x), scale.y, scale.z);
        }
    }

    private void UpdateAnimationState() {
        // The threshold applies to the distance covered in one physics step: with 0.1, moving 0.05
        // since the last step counts as standing still and 0.3 counts as walking.
        var delta = ((Vector2)transform.position - _previousPosition).magnitude;
        var currentState = _animator.GetInteger("State");

        // Is standing still ?
        if (delta <= _idlePositionThreshold) {
            // Not idle yet ?
            if (currentState != (int)AnimatorMovementState.Idle) {
                // State and footsteps change only on a transition, so the footstep sound is not
                // restarted on every step.
                SetAnimatorState(AnimatorMovementState.Idle);
                _sounds.StopFootsteps();
            }
        } else if (currentState != (int)AnimatorMovementState.Walking) {
            SetAnimatorState(AnimatorMovementState.Walking);
            _sounds.PlayFootsteps();
        }
    }

    #endregion InternalMethods

    #endregion Methods
}
