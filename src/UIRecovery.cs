/*
 * Runs the recovery exercise view. Enable switches to chef mode, loads the exercise's text,
 * patient and food options, offsets the camera and empties the plate. Clicks move food between the
 * panel and the plate. Validate sends the plate's items as a RecoveryCommand, plays correct or
 * wrong feedback, and after the validation delay exits if the answer was right or the exercise
 * failed. EnablePatient shows the view in patient mode without loading an exercise.
 */
using System.Linq;
using UnityEngine;
using Model = ZENTEVO.Model;
using TMPro;
using MoreMountains.Feedbacks;
using ZENTEVO;

public class UIRecovery : UIAbstractExerciseView
{
	[SerializeField] private UICharacter _character;
	[SerializeField] private MMFeedbacks _correctFeedbacks;
	[SerializeField] private MMFeedbacks _wrongFeedbacks;
	[SerializeField] private UIPlayerCamera _playerCamera;
	[SerializeField] private TextMeshProUGUI _instructions;
	[SerializeField] private UIFoodPanel _foodPanel;
	[SerializeField] private UIFoodPlate _plate;
	[SerializeField] private GameObject[] _chefsObjects;
	[SerializeField] private GameObject[] _patientsObjects;
	[SerializeField] private UICharacter[] _chefsSkin;

	private Model.RecoveryExercise _exercise;

	public void Start()
	{
		// Each chef skin gets the model of the ChefBrain found in the scene.
		foreach(UICharacter c in _chefsSkin)
			c.SetCharacter(FindObjectOfType<ChefBrain>().Model);
	}

	public override void Enable()
	{
		base.Enable();

		// Chef mode shows the chef objects and hides the patient ones; SetMode(false) does the
		// reverse.
		SetMode(true);

		_exercise = _model.GetExerciseAs<Model.RecoveryExercise>();

		_playerCamera.Offset();

		// Instructions :
		_instructions.text = _exercise.Text;

		// Character :
		_character.SetCharacter(_exercise.Patient);

		// Food panel :
		_foodPanel.Setup(_exercise.Options);

		// Plate :
		_plate.Clear();
	}

	public void EnablePatient()
	{
		// Calls the base Enable rather than this class's override, so no exercise is fetched and
		// the panel and plate keep their contents.
		base.Enable();

		SetMode(false);

		_playerCamera.Offset();
	}

	public override void Disable()
	{
		base.Disable();

		_playerCamera.NoOffset();

		UIDialogue.Hide();
	}

	public void Validate()
	{
		if (!IsValidating && IsEnabled)
		{
			var selection = _plate.Selection;
			// An empty plate sends nothing.
			if (selection.Length == 0) return;

			// The second argument is int.MaxValue in the tutorial and 1 otherwise.
			var cmd = new Model.RecoveryCommand(selection, _model.IsTutorial ? int.MaxValue : 1);
			ExecuteCommand(cmd);

			if (cmd.Result.IsCorrect)
			{
				_correctFeedbacks.PlayFeedbacks();
				_character.Happy();
			}
			else
			{
				_wrongFeedbacks.PlayFeedbacks();
				_character.Angry();
			}

			StartValidationDelay(() =>
			{
				// A wrong answer on an exercise that hasn't failed keeps the view open, so another
				// plate can be validated.
				if (cmd.Result.IsCorrect || _exercise.State == Model.ExerciseState.Failed)
				{
					ExecuteCommand(new Model.ExitExerciseCommand());
					Disable();
				}
			}, null);
		}
	}

	public override void Cancel()
	{
		ExecuteCommand(new Model.ExitExerciseCommand());
	}

	protected override void Subscribe()
	{
		base.Subscribe();

		_foodPanel.ItemClicked += OnFoodFromPanelClickedHandler;
		_plate.ItemClicked += OnFoodFromPlateClickedHandler;
	}

	protected override void Unsubscribe()
	{
		base.Unsubscribe();

		_foodPanel.ItemClicked -= OnFoodFromPanelClickedHandler;
		_plate.ItemClicked -= OnFoodFromPlateClickedHandler;
	}

	private void SetMode(bool isChef)
	{
		foreach (var go in _patientsObjects)
			go.SetActive(!isChef);

		foreach (var go in _chefsObjects)
			go.SetActive(isChef);
	}

	private void OnFoodFromPanelClickedHandler(object sender, UIFoodItemClickedEventArgs e)
	{
		// The item leaves the panel only if the plate had a free slot.
		if (_plate.Add(e.Item.Model))
		{
			_foodPanel.Remove(e.Item.Model);
		}
	}

	private void OnFoodFromPlateClickedHandler(object sender, UIFoodItemClickedEventArgs e)
	{
		// Puts the item into a random empty panel slot, which need not be the one it came from.
		_foodPanel.Add(e.Item.Model);
		_plate.Remove(e.Item.Model);
	}
}
