/*
 * A clickable food slot that shows a recovery food item's sprite and raises Clicked when a press
 * is released over it while it holds an item. The pointer handlers only set a target scale and a
 * hover flag, and Update eases the scale toward that target each frame.
 */
using System;
using Model = ZENTEVO.Model;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIFoodItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	private const float Smooth = 20f;

	[SerializeField] private Image _sprite;
	[SerializeField] private bool _scaleSpriteOnly;
	[SerializeField] private AudioSource _soundClick;
	[SerializeField] private AudioSource _soundHover;

	private Model.RecoveryFoodItem _model;
	private Transform _scaledTransform;
	private Vector3 _targetScale = Vector3.one;
	private bool _isOver;

	public event EventHandler<UIFoodItemClickedEventArgs> Clicked; 

	public Model.RecoveryFoodItem Model => _model;
	public bool HasItem => _model != null;

	private void Awake()
	{
		// _scaleSpriteOnly chooses whether only the sprite's transform or the whole slot gets
		// scaled.
		_scaledTransform = _scaleSpriteOnly ? _sprite.transform : transform;
	}

	private void Update()
	{
		// Easing step: at 60 fps, Time.deltaTime * Smooth is about 0.33, so each frame closes
		// roughly a third of the gap to the target scale.
		_scaledTransform.localScale = Vector3.Lerp(_scaledTransform.localScale, _targetScale, Time.deltaTime * Smooth);
	}

	public void Clear()
	{
		_model = null;
		_sprite.gameObject.SetActive(false);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_targetScale = Vector3.one * 0.75f;
	}

	public void SetItem(Model.RecoveryFoodItem item)
	{
		_sprite.sprite = item.Sprite;
		_model = item;
		_sprite.gameObject.SetActive(true);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		_targetScale = Vector3.one;

		// A click counts only if the pointer is still over the slot on release, so dragging off
		// cancels it, and empty slots stay silent.
		if (_isOver && _model != null)
		{
			_soundClick.Play();
			OnClicked();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		_targetScale = Vector3.one * 1.15f;
		_isOver = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		_targetScale = Vector3.one;
		_isOver = false;
	}

	private void OnClicked()
	{
		if (HasItem)
		{
			Clicked?.Invoke(this, new UIFoodItemClickedEventArgs(this));
		}
	}
}

/// <summary>
/// Event data that carries the clicked slot, so listeners can read its Model.
/// </summary>
public class UIFoodItemClickedEventArgs : EventArgs
{
	public UIFoodItem Item { get; }

	public UIFoodItemClickedEventArgs(UIFoodItem item)
	{
		Item = item;
	}
}
