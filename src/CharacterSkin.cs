/*
 * Builds a character's look on a Spine skeleton by setting slot attachments. Every random choice
 * is drawn from a System.Random reseeded with a stored seed, so the same preset, gender and seed
 * give the same attachments. ToString writes these three values as a "preset:gender:seed" uid, and
 * SetSkin parses such a uid to rebuild that look. The public GenerateSkin overloads pick a fresh
 * seed from UnityEngine.Random and use the serialized preset; with _autoSetup the skin is
 * generated in Start.
 */
using Spine.Unity;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CharacterSkin : MonoBehaviour {
    // Spine skeleton animation
    // ---------------------------------------------------------------------
    private ISkeletonAnimation _skeleton;

    [SerializeField] private SkinPreset _preset;
    [SerializeField] private bool _autoSetup;
    [SerializeField] private Animator _animator;

    // Number of skins for hair and clothes
    // ---------------------------------------------------------------------
    private int _skinCount = 10;
    private int _faceCount = 15;


    private int _hairCount = 10;
    private int _glassCount = 7;
    private float _glassProb = 0.2f;

    // Decimal random generator
    // ---------------------------------------------------------------------
    private System.Random _randomizer;

    /// <summary>
    /// Inputs of the last generation, kept for ToString so the look can be saved as a uid.
    /// </summary>
    private int _prevSeed;
    private int _prevPreset;
    private string _prevGender;

    public enum SkinPreset {
        None,
        Player,
        Surgeon,
        Doctor,
        Chef
    };

    public SkinColor SkinColor { get; private set; }


    private void Awake() {
        // Unseeded until the first generation; GenerateSkin() draws the gender from it before any
        // seed is chosen.
        _randomizer = new System.Random();
        _skeleton = GetComponentInChildren<ISkeletonAnimation>();
    }

    private void Start() {
        if (_autoSetup) {
            GenerateSkin();
        }
    }

    public override string ToString() {
        return string.Format("{0}:{1}:{2}", _prevPreset, _prevGender, _prevSeed);
    }

    public void SetSkin(string uid) {
        try {
            // A uid of "3:f:42" gives preset 3, gender f and seed 42. A missing part or a
            // non-number throws before generation starts, so it only logs a warning and leaves the
            // current skin. The preset cast is unchecked, so a number outside the enum reaches the
            // switch's default.
            var preset = int.Parse(uid.Split(':')[0]);
            var gender = uid.Split(':')[1];
            var seed = int.Parse(uid.Split(':')[2]);

            GenerateSkin((SkinPreset)preset, gender, seed);
        } catch (FormatException e) {
            Debug.LogWarning("Malformed skin uid: " + uid + " - " + e.Message);
        } catch (IndexOutOfRangeException e) {
            Debug.LogWarning("Malformed skin uid: " + uid + " - " + e.Message);
        } catch (Exception e) {
            Debug.LogWarning("Malformed skin uid: " + uid + " - " + e.Message);
        }
    }

    public void GenerateSkin() {
        GenerateSkin(GetRandomGender());
    }

    public void GenerateSkin(string gender) {
        // Random.Range with int bounds excludes the upper bound, so seeds run from 0 to
        // int.MaxValue - 1.
        GenerateSkin(_preset, gender, Random.Range(0, int.MaxValue));
    }

    /// <summary>
    /// Badge, mask and feet are reset first so extras from a previous preset don't remain. The
    /// inputs are then stored and the generator reseeded, so every later draw follows from the
    /// seed.
    /// </summary>
    private void GenerateSkin(SkinPreset preset, string gender, int seed) {
        // Reset
        SetBadge(false);
        SetMask(false);
        SetLeftFoot("rig/foot-l");
        SetRightFoot("rig/foot-r");

        _prevPreset = (int)preset;
        _prevGender = gender;
        _prevSeed = seed;

        _randomizer = new System.Random(seed);

        // This draw happens before the switch for every preset, so the draws that follow start
        // from the same position in the seeded sequence.
        var skinId = GetRandomSkin(_skinCount);

        // Skin color
        SetSkinColor();

        switch (preset) {
            case SkinPreset.None:
                _GenerateSkin(skinId, gender);
                break;

            case SkinPreset.Player:
                GeneratePlayer(gender);
                break;

            case SkinPreset.Surgeon:
                GenerateSurgeon(gender);
                break;

            case SkinPreset.Doctor:
                GenerateDoctor(gender);
                break;

            case SkinPreset.Chef:
                GenerateChef();
                break;

            default:
                break;
        }
    }

    private void SetSkinColor() {
        // Picks an index from 0 to Length - 1. When an Animator is assigned, it also swaps in that
        // colour's controller.
        SkinColor = SkinColors.Colors[_randomizer.Next(0, SkinColors.Colors.Length)];

        if (_animator != null) {
            _animator.runtimeAnimatorController = SkinColor.controller;
        }
    }

    private void SetBadge(bool hasIt = true) {
        _skeleton.Skeleton.SetAttachment("badge", (hasIt) ? "rig/player-badge" : null);
    }

    private void _GenerateSkin(string skinId, string gender) {
        SetLeftArm("rig/arm-l-" + gender + "-" + skinId);
        SetRightArm("rig/arm-r-" + gender + "-" + skinId);
        SetBody("rig/top-" + gender + "-" + skinId);

        GenerateFace(gender);
    }

    private string GetRandomGender() {
        var genders = new string[] { "m", "f" };
        return genders[_randomizer.Next(0, 2)];
    }

    private string GetRandomSkin(int skinCount) {
        // Returns 1 to skinCount, zero-padded to two digits: a draw of 7 gives "07", so names read
        // like "rig/arm-l-f-07".
        return _randomizer.Next(1, skinCount + 1).ToString("D2");
    }

    private void GeneratePlayer(string gender) {
        SetLeftArm("rig/player-arm-l");
        SetRightArm("rig/player-arm-r");
        SetBody("rig/player-body");
        SetBadge(true);

        GenerateFace(gender);
    }

    private void GenerateSurgeon(string gender) {
        SetLeftArm("rig/surgeon-arm-l");
        SetRightArm("rig/surgeon-arm-r");
        SetBody("rig/surgeon-body");

        GenerateFace(gender);

        // SetGlass writes to this same mask slot, so the surgeon mask replaces any glasses from
        // GenerateFace, and the hat replaces the hair.
        SetMask(true);
        SetHair("rig/surgeon-hat");
    }

    private void GenerateDoctor(string gender) {
        SetLeftArm("rig/doctor-arm-l");
        SetRightArm("rig/doctor-arm-r");
        SetBody("rig/doctor-body");

        GenerateFace(gender);
    }

    private void GenerateChef() {
        SetLeftArm("rig/arm-l-cook");
        SetRightArm("rig/arm-r-cook");
        SetBody("rig/top-cook");
        SetLeftFoot("rig/doctor-foot-l");
        SetRightFoot("rig/doctor-foot-r");

        // The chef's face gender comes from the seeded generator, not from the gender argument,
        // though that argument is still stored in the uid.
        GenerateFace(GetRandomGender());

        SetHair("rig/hair-cook");
    }

    //-------------------------------------------------------
    // Attachments
    //-------------------------------------------------------
    private void SetRightArm(string attachmentName) {
        _skeleton.Skeleton.SetAttachment("arm-r", attachmentName);
    }

    private void SetLeftArm(string attachmentName) {
        _skeleton.Skeleton.SetAttachment("arm-l", attachmentName);
    }

    private void SetRightFoot(string attachmentName) {
        _skeleton.Skeleton.SetAttachment("foot-r", attachmentName);
    }

    private void SetLeftFoot(string attachmentName) {
        _skeleton.Skeleton.SetAttachment("foot-l", attachmentName);
    }

    private void SetBody(string attachmentName) {
        _skeleton.Skeleton.SetAttachment("body", attachmentName);
    }

    private void SetHair(string attachmentName) {
        _skeleton.Skeleton.SetAttachment("hair", attachmentName);
    }

    private void SetMask(bool hasIt = true) {
        _skeleton.Skeleton.SetAttachment("mask", (hasIt) ? "rig/surgeon-mask" : null);
    }

    private void SetGlass(string attachmentName) {
        _skeleton.Skeleton.SetAttachment("mask", attachmentName);
    }

    private void GenerateFace(string gender) {
        SetHair("rig/hair-"+ gender +"-"+ GetRandomSkin(_hairCount));

        // NextDouble is in [0, 1), so glasses appear with a probability of about 0.2. The glasses
        // draw is taken only in that case, which shifts the face draw that follows.
        if (_randomizer.NextDouble() <= _glassProb) {
            SetGlass("rig/glasses-" + GetRandomSkin(_glassCount));
        }
        _skeleton.Skeleton.SetAttachment("faces", "rig/face" + GetRandomSkin(_faceCount));
    }
}
