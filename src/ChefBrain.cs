/*
 * Brain for the chef. On Start it hides the plate and allows interaction. While enabled it listens
 * to its Interactable: when interaction is gained it starts an exercise that is on hold, or else
 * shows localized instructions. When interaction is lost it stops the exercise and hides the
 * dialogue.
 */
using Lean.Localization;
using System;
using UnityEngine;

public class ChefBrain : AbstractBrain {
    [SerializeField] private Interactable _interactable;

    [SerializeField] private GameObject _plate;
    [SerializeField] private string _instructionsKey;

    protected override void Start() {
        base.Start();
        DisablePlate();
        EnableInteraction();
    }

    protected override void OnEnable() {
        base.OnEnable();

        _interactable.InteractionGained += OnInteractionGainedHandler;
        _interactable.InteractionLost += OnInteractionLostHandler;
    }

    protected override void OnDisable() {
        base.OnDisable();

        if (_interactable != null) {
            _interactable.InteractionGained -= OnInteractionGainedHandler;
            _interactable.InteractionLost -= OnInteractionLostHandler;
        }
    }

    public void DisableInteraction() {
        // Clearing first leaves exactly one constant constraint, so the two toggles replace each
        // other instead of piling up.
        _interactable.ClearConstraints();
        _interactable.AddConstraint(() => false);
    }

    public void EnableInteraction() {
        _interactable.ClearConstraints();
        _interactable.AddConstraint(() => true);
    }

    public void EnablePlate() {
        _plate.SetActive(true);
    }

    public void DisablePlate() {
        _plate.SetActive(false);
    }

    private void OnInteractionGainedHandler(object sender, EventArgs e) {
        if (Game.Model.ExerciseOnHold != null) {
            Game.StartExerciseOnHold();
            // Returning here skips the instructions dialogue while an exercise is on hold.
            return;
        }
        UIDialogue.Show(_model, LeanLocalization.GetTranslationText(_instructionsKey));
    }

    private void OnInteractionLostHandler(object sender, EventArgs e) {
        Game.StopExercise();
        UIDialogue.Hide();
    }

    protected override ZENTEVO.Model.Character CreateModel() {
        return new ZENTEVO.Model.Character("Philest", "Etchebippe");
    }
}
