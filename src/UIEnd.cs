/*
 * Fills the end-of-game screen from the model when the view is enabled: the new-highscore label,
 * the highscore, the count of new words, and counts of completed and failed exercises.
 */
using System.Linq;
using ZENTEVO;
using TMPro;
using UnityEngine;
using Model = ZENTEVO.Model;

public class UIEnd : UIView
{
	[SerializeField] private GameObject _highscoreLabel;
	[SerializeField] private TextMeshProUGUI _highscore;
	[SerializeField] private TextMeshProUGUI _newWords;
	[SerializeField] private TextMeshProUGUI _recovered;
	[SerializeField] private TextMeshProUGUI _gone;

	public override void Enable()
	{
		base.Enable();

		// The label shows only when the score is strictly above the highscore, so a tie hides it.
		_highscoreLabel.SetActive(_model.Score > _model.Highscore);

		_highscore.text = _model.Highscore.ToString();
		_newWords.text = Model.Game.NewWords.Count.ToString();
		// Counts completed exercises that are recovery or emergencies exercises.
		_recovered.text = _model.Exercises
			.Where(e => (e is Model.RecoveryExercise && e.IsCompleted) || (e is Model.EmergenciesExercise && e.IsCompleted))
			.Count()
			.ToString();
		// Counts failed exercises whose patient type is Patient or Static.
		_gone.text = _model.Exercises
			.Where(e => e.IsFailed && (e.Patient.Type == Model.PatientType.Patient || e.Patient.Type == Model.PatientType.Static))
			.Count()
			.ToString();
	}
}
