using TMPro;
using UnityEngine;

public class UIScore : UIModelSubscriber
{
	[SerializeField] private TextMeshProUGUI _score;

	private void Update()
	{
		// The model may arrive after the view is enabled.
		if (_model == null) return;
		// Refreshed every frame rather than on score events.
		_score.text = _model.Score.ToString();
	}
}
