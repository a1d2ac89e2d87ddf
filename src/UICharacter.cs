/*
 * Shows a character's skin and name fields and plays its Spine animations, each named by the base
 * name plus the skin color. Angry and Happy play once, and the completion handler hooks into the
 * animation state to return the character to idle. Label and skeleton fields may be left
 * unassigned; the helpers then skip them.
 */
using ZENTEVO.Model;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(CharacterSkin))]
public class UICharacter : MonoBehaviour
{
    private const string IdleAnimationName = "idle";
    private const string AngryAnimationName = "angry loop";
    private const string HappyAnimationName = "happy";

    [SerializeField] private TextMeshProUGUI _firstname;
    [SerializeField] private TextMeshProUGUI _lastname;
    [SerializeField] private TextMeshProUGUI _combinedNames;
    [SerializeField] private TextMeshProUGUI _socialSecurityNumber;
    [SerializeField] private SkeletonGraphic _skeleton;

    private CharacterSkin _skin;

    private void Awake()
    {
        if (_skeleton != null)
        {
            // The handler is attached in Awake and removed in OnDestroy, so the Spine state never
            // calls into a destroyed component.
            _skeleton.AnimationState.Complete += OnAnimationCompleteHandler;
        }

        _skin = GetComponent<CharacterSkin>();
    }

    private void OnDestroy()
    {
        if (_skeleton != null)
        {
            _skeleton.AnimationState.Complete -= OnAnimationCompleteHandler;
        }
    }

    public void SetCharacter(Character character)
    {
        // Applying the skin first matters because SetAnimation reads the skin color to build the
        // animation name.
        GetComponent<CharacterSkin>().SetSkin(character.SkinUid);

        SetString(_firstname, character.Firstname);
        SetString(_lastname, character.Lastname);
        SetString(_combinedNames, character.Fullname);
        SetString(_socialSecurityNumber, character.SocialSecurityNumber);

        SetAnimation(IdleAnimationName);
    }

    public void Angry()
    {
        SetAnimation(AngryAnimationName);
    }

    public void Happy()
    {
        SetAnimation(HappyAnimationName);
    }

    private void SetAnimation(string animationName)
    {
        // Without a skeleton or skin no name can be built, so the call does nothing.
        if (_skeleton != null && _skin != null)
        {
            _skeleton.AnimationState.SetAnimation(0, animationName + " " + _skin.SkinColor.color, false);
        }
    }

    private void SetString(TextMeshProUGUI tmp, string value)
    {
        if (tmp != null)
        {
            tmp.text = value;
        }
    }

    /// <summary>
    /// Every animation played through SetAnimation carries the color suffix, so its name never
    /// equals the bare "idle". The handler therefore also restarts idle when idle itself completes,
    /// which keeps idle looping after each one-shot animation.
    /// </summary>
    private void OnAnimationCompleteHandler(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name != IdleAnimationName)
        {
            SetAnimation(IdleAnimationName);
        }
    }
}
