/*
 * Moves the player character from Input System callbacks. Move stores the latest input vector,
 * FixedUpdate turns it into Rigidbody2D velocity, and Update mirrors the sprite toward the
 * horizontal direction. Button callbacks regenerate the skin or trigger the Interactor, and Pause
 * and Resume gate facing changes and interaction.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Interactor))]
[RequireComponent(typeof(CharacterAnimation))]
public class PlayerController : AbstractCharacterController
{
    [SerializeField]
    private float _speed;
    private Vector2 _input;
    private Rigidbody2D _rigidbody;
    private Interactor _interactor;
    private CharacterAnimation  _animation;
    /// <summary>
    /// Checked by Update and Interact only; FixedUpdate does not read it, so velocity keeps
    /// following input while paused.
    /// </summary>
    private bool _isPaused;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _interactor = GetComponent<Interactor>();
        _animation = GetComponent<CharacterAnimation>();
        // The walk animation speed is the move speed scaled by the animator's ratio (1/1.4), so a
        // speed of 7 gives 5.
        _animation.SetWalkSpeed(_speed * CharacterAnimation.AnimatorSpeedRatio);
    }

    private void Start()
    {
        _skin.SetSkin(PlayerPrefs.GetString("skin"));
    }

    private void Update()
    {
        if(_isPaused)
        {
            return;
        }
        if(_input.x != 0f)
        {
            Vector2 scale = transform.localScale;
            // Scale x becomes 1 or -1 by input sign; zero horizontal input skips this and keeps
            // the last facing.
            scale.x = Mathf.Sign(_input.x);
            transform.localScale = scale;
        }
    }

    private void FixedUpdate()
    {
        // Each axis is scaled separately, so input (1, 1) at speed 5 gives velocity (5, 5), about
        // 7.07 in length.
        _rigidbody.velocity = (Vector2.up*_input.y) * _speed + Vector2.right*_input.x*_speed;
    }

    public void Move(InputAction.CallbackContext context)
    {
        _input = context.ReadValue<Vector2>();
    }

    public void Dress(InputAction.CallbackContext context)
    {
        // Acting only in the Performed phase gives one action per press rather than one per
        // started, performed and canceled callback.
        if (context.ReadValueAsButton() && context.phase == InputActionPhase.Performed)
        {
            _skin.GenerateSkin();
        }
    }

    public void Interact(InputAction.CallbackContext context)
    {
        if(_isPaused)
        {
            return;
        }
        if (context.ReadValueAsButton() && context.phase == InputActionPhase.Performed)
        {
            _interactor.Interact();
        }
    }

    public void Pause()
    {
        _isPaused = true;
    }

    public void Resume()
    {
        _isPaused = false;
    }

    public void End()
    {
        _animation.End();
    }
}
