/*
 * Highlights a UI body-part image on hover and reports clicks. The image stays invisible (alpha 0)
 * until the pointer enters, then shows its default color at full alpha with a hover sound. Pointer
 * down only raises Selected, and the listener calls Select or Unselect. A selected part keeps its
 * selected color after the pointer leaves.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIBodyPart : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    [SerializeField]
    private string[] _answerIds;

    [SerializeField]
    private AudioSource _hoverSound;

    [SerializeField]
    private AudioSource _clickSound;

    [SerializeField]
    private Color _selectedColor;

    [SerializeField]
    private bool _pointerGetThroughTransparency;

    private Color _defaultColor;
    private Image _image;

    private bool _isSelected;


    public string[] AnswerIds => _answerIds;
    public event EventHandler Selected;


    private void Awake()
    {
        _image = GetComponent<Image>();
        // Captured before Exit zeroes the alpha, so Enter and Unselect restore the original color.
        _defaultColor = _image.color;
        // With a 0.5 threshold, pixels less than half opaque stop receiving pointer events, so
        // clicks pass through transparent areas.
        if (_pointerGetThroughTransparency)
            _image.alphaHitTestMinimumThreshold = 0.5f;
        Exit();
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        Enter();
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        Exit();
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        OnSelected();
    }


    public void Unselect()
    {
        SetColor(_defaultColor);
        SetAlpha(0);
        _isSelected = false;
    }


    public void Select()
    {
        _clickSound.Play();
        SetColor(_selectedColor);
        _isSelected = true;
    }


    private void Exit()
    {
        if (_isSelected)
        {
            SetColor(_selectedColor);
            return;
        }
        SetAlpha(0);
    }


    private void Enter()
    {
        _hoverSound.Play();
        SetColor(_defaultColor);
        SetAlpha(1);
    }


    private void SetColor(Color color)
    {
        _image.color = color;
    }


    private void SetAlpha(float a)
    {
        var t = _image.color;
        t.a = a;
        _image.color = t;
    }


    private void OnSelected()
    {
        Selected?.Invoke(this, EventArgs.Empty);
    }
}
