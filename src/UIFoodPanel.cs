/*
 * Holds the panel of food choices. Setup instantiates one prefab slot per item under the container
 * and forwards each slot's click as ItemClicked. Add and Remove fill or empty existing slots
 * rather than creating or destroying them, so the slot count stays as Setup left it until the next
 * Setup or disable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Model = ZENTEVO.Model;
using System;
using ZENTEVO;

public class UIFoodPanel : MonoBehaviour
{
	[SerializeField] private RectTransform _container;
	[SerializeField] private GameObject _prefab;

	private IList<UIFoodItem> _foodItems;

	public event EventHandler<UIFoodItemClickedEventArgs> ItemClicked;

	private void Awake()
	{
		_foodItems = new List<UIFoodItem>();
	}

	private void OnDisable()
	{
		Clear();
	}

	public void Setup(Model.RecoveryFoodItem[] items)
	{
		Clear();

		for (int i = 0; i < items.Length; i++)
		{
			// GetComponentInChildren lets the UIFoodItem sit below the prefab's root object.
			var slot = Instantiate(_prefab, _container).GetComponentInChildren<UIFoodItem>();
			slot.SetItem(items[i]);
			slot.Clicked += OnItemClickedHandler;

			_foodItems.Add(slot);
		}
	}

	public void Add(Model.RecoveryFoodItem item)
	{
		// The item goes into a random empty slot; with no empty slot, nothing is placed.
		var foods = _foodItems.Where(s => !s.HasItem);

		if (foods.Count() > 0)
		{
			foods.GetRandomItem().SetItem(item);
		}
	}

	public void Remove(Model.RecoveryFoodItem item)
	{
		var food = _foodItems.FirstOrDefault(s => s.Model == item);

		if (food != null)
		{
			food.Clear();
		}
	}

	private void Clear()
	{
		foreach (var slot in _foodItems)
		{
			slot.Clicked -= OnItemClickedHandler;
		}

		_foodItems.Clear();

		// Destroys every child of the container, not only the tracked slots.
		foreach (Transform child in _container)
		{
			Destroy(child.gameObject);
		}
	}

	private void OnItemClickedHandler(object sender, UIFoodItemClickedEventArgs e)
	{
		ItemClicked?.Invoke(this, e);
	}
}
