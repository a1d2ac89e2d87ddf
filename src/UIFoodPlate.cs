/*
 * The plate the player fills: it uses the UIFoodItem slots already among its children, relays
 * their clicks as ItemClicked, and exposes the filled slots' items as Selection.
 */
using System;
using System.Linq;
using UnityEngine;
using Model = ZENTEVO.Model;

public class UIFoodPlate : MonoBehaviour
{
	private UIFoodItem[] _slots;

	public event EventHandler<UIFoodItemClickedEventArgs> ItemClicked;

	/// <summary>
	/// Rebuilt on each read, in child order, skipping empty slots.
	/// </summary>
	public Model.RecoveryFoodItem[] Selection => _slots.Where(s => s.HasItem).Select(s => s.Model).ToArray();

	private void Awake()
	{
		_slots = GetComponentsInChildren<UIFoodItem>();
		foreach (var slot in _slots)
		{
			slot.Clicked += OnItemClickedHandler;
		}
	}

	private void OnDestroy()
	{
		foreach (var slot in _slots)
		{
			slot.Clicked -= OnItemClickedHandler;
		}
	}

	/// <summary>
	/// Returns false when every slot is full, which lets the caller keep the item on the panel.
	/// </summary>
	public bool Add(Model.RecoveryFoodItem item)
	{
		var food = _slots.Where(s => !s.HasItem);

		if (food.Count() > 0)
		{
			food.GetRandomItem().SetItem(item);
			return true;
		}

		return false;
	}

	public void Clear()
	{
		foreach (var slot in _slots)
		{
			slot.Clear();
		}
	}

	public void Remove(Model.RecoveryFoodItem item)
	{
		var food = _slots.FirstOrDefault(s => s.Model == item);

		if (food != null)
		{
			food.Clear();
		}
	}

	private void OnItemClickedHandler(object sender, UIFoodItemClickedEventArgs e)
	{
		ItemClicked?.Invoke(this, e);
	}
}
