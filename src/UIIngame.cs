/*
 * Plays in-game feedbacks by polling the model each frame: a score feedback whenever the score
 * changes, and an end warning once the timer reaches the threshold; the timer object is hidden in
 * the tutorial.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

public class UIIngame : UIModelSubscriber
{
	[SerializeField] private MMFeedbacks _scoreIncreaseFeedbacks;
	[SerializeField] private MMFeedbacks _endWarningFeedbacks;

	[SerializeField] private int _warningThreshold = 10;

	[SerializeField] private GameObject _timer;

	private int _prevScore;

	protected override void Subscribe()
	{
		base.Subscribe();

		_timer.SetActive(!_model.IsTutorial);
	}

	void Update()
	{
		// The model may arrive after the view is enabled.
		if (_model == null) return;
		CheckScoreFeedbacks();
		CheckEndFeedbacks();
	}

	private void CheckScoreFeedbacks()
	{
		int currentScore = _model.Score;
		// Fires on any change, decreases included; because _prevScore starts at 0, the first frame
		// plays it if the score isn't 0.
		if (currentScore != _prevScore)
		{
			_scoreIncreaseFeedbacks.PlayFeedbacks();
		}
		_prevScore = currentScore;
	}

	private void CheckEndFeedbacks()
	{
		// Replays each time a run finishes while the timer stays at or below the threshold.
		if (!_endWarningFeedbacks.IsPlaying && _model.Timer <= _warningThreshold)
		{
			_endWarningFeedbacks.PlayFeedbacks();
		}
	}
}
