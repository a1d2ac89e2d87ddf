/*
 * Grows the object toward its initial scale plus Upscale while the pointer is over it and shrinks
 * it back on exit, each over _time seconds. _tx starts equal to _time, so nothing animates before
 * the first hover.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIScale : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Vector3 _upscale;
    [SerializeField] private float _time;

    public Vector3 Upscale
    {
        get => _upscale;
        set => _upscale = value;
    }

    private Vector3 _initialScale;

    private float _tx;
    private bool _isUp;

    private void Awake()
    {
        _initialScale = transform.localScale;
        _tx = _time;
    }

    private void LateUpdate()
    {
        if (_tx < _time)
        {
            _tx = Mathf.Min(_tx + Time.deltaTime, _time);
            Vector3 from = transform.localScale;
            // Interpolation runs from the current scale rather than the start, so the change eases
            // out. On the last step _tx/_time reaches 1 and lands exactly on the target.
            transform.localScale = Vector3.Slerp(from, _isUp ? _initialScale + _upscale : _initialScale, _tx / _time);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _tx = 0.0f;
        _isUp = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _tx = 0.0f;
        _isUp = false;
    }
}
