using TMPro;
using UnityEngine;

public class UITimer : UIModelSubscriber
{
    [SerializeField] private TextMeshProUGUI _timer;

    private void Update()
    {
        // The model may arrive after the view is enabled.
        if (_model == null) return;
        // Rounds up so the display reads 00:00 only when no time is left; 61.2 s becomes 62, shown
        // as 01:02.
        int totalSeconds = Mathf.CeilToInt(_model.Timer);
        int minutes = Mathf.FloorToInt(totalSeconds / 60f);
        int seconds = totalSeconds % 60;
        _timer.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }
}
