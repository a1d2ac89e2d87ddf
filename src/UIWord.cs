/*
 * Shows one word tile. A locked word reads "?". Clicking an unlocked word starts a flip lasting
 * SwapTime seconds, and halfway through it swaps between target and source text, color and
 * background sprite, then flips back. _tx counts the flip down from SwapTime to zero, and zero
 * means idle.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MetaWord = ZENTEVO.Meta.MetaWord;

public class UIWord : MonoBehaviour, IPointerClickHandler
{
    private const float SwapTime = 0.25f;

    [SerializeField] private Image _bg;
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private Sprite _targetBg;
    [SerializeField] private Sprite _sourceBg;
    [SerializeField] private GameObject _newLabel;
    [SerializeField] private Color _targetColor;
    [SerializeField] private Color _sourceColor;
    [SerializeField] private AudioSource _sound;

    private string _sourceText;
    private string _targetText;

    private float _tx;
    private bool _isUnlocked;
    private bool _isSource;

    public bool IsUnlocked => _isUnlocked;

    private void Update()
    {
        if (_tx > 0.0f)
        {
            float previousTx = _tx;

            _tx = Mathf.Max(_tx - Time.deltaTime, 0.0f);

            // Fires once, on the frame _tx crosses 0.125, when the tile stands edge-on and the
            // change of content can't be seen.
            if (_tx <= SwapTime / 2.0f && previousTx > SwapTime / 2.0f)
            {
                SwapText();
            }

            // Rotation follows a sine of the remaining time: at _tx 0.25 it is 0°, at 0.125
            // sin(π/2) gives 90°, and at 0 it is back to 0°.
            float scaleMod = Mathf.Sin(_tx / SwapTime * Mathf.PI);
            Vector3 rotation = transform.eulerAngles;
            rotation.x = 90.0f * scaleMod;
            transform.eulerAngles = rotation;
        }
    }

    public void Set(MetaWord word, bool isUnlocked, bool isNew)
    {
        _sourceText = word.Source;
        _targetText = word.Name;
        _text.text = isUnlocked ? _targetText : "?";
        _isUnlocked = isUnlocked;
        _newLabel.SetActive(isNew);
        // Locked tiles keep the prefab's colors and sprite, and _isSource stays false, so an
        // unlocked tile's first click shows the source text.
        if (isUnlocked)
        {
            SetTarget();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks during a running flip, or on a locked word, are ignored.
        if (_tx <= 0.0f && _isUnlocked)
        {
            _tx = SwapTime;
            _sound.Play();
        }
    }

    private void SwapText()
    {
        if (!_isSource)
        {
            SetSource();
        }
        else
        {
            SetTarget();
        }
    }

    private void SetTarget()
    {
        _text.text = _targetText;
        _text.color = _targetColor;
        _bg.sprite = _targetBg;
        _isSource = false;
    }

    private void SetSource()
    {
        _text.text = _sourceText;
        _text.color = _sourceColor;
        _bg.sprite = _sourceBg;
        _isSource = true;
    }
}
