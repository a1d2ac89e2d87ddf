using TMPro;
using UnityEngine;

public class UIScore : UIModelSubscriber
{
	[SerializeField] private TextMeshProUGUI _score;

	private void Update()
	{
		// Refreshed every frame rather than on score events.
		_score.text = _model.Score.ToString();
	}
}
