/*
 * Shows body parts in two layers, with only one layer active at a time, and keeps at most one part
 * selected across both. Each part's Selected event goes to one handler, which unselects the old
 * part and selects the new one. Awake subscribes and OnDestroy unsubscribes.
 */
using System;
using UnityEngine;

public class UIBodyParts : MonoBehaviour
{
    [SerializeField] private GameObject[] _layer1;
    [SerializeField] private GameObject[] _layer2;
    private UIBodyPart[] _parts;
    private UIBodyPart _selection;
    private int _layerIndex;

    public UIBodyPart Selection { get => _selection; }

    private void Awake()
    {
        // Inactive children are included, so parts on the layer that starts hidden are also
        // subscribed.
        _parts = GetComponentsInChildren<UIBodyPart>(true);
        foreach (var part in _parts)
        {
            part.Selected += OnPartSelectedHandler;
        }
        // The first layer is always the one shown at start, matching the layer index of 0.
        Activate(_layer1);
        Deactivate(_layer2);
    }

    private void OnDestroy()
    {
        foreach (var part in _parts)
        {
            part.Selected -= OnPartSelectedHandler;
        }
    }

    /// <summary>
    /// Calling this with nothing selected does nothing but keep the selection null.
    /// </summary>
    public void ResetSelection()
    {
        _selection?.Unselect();
        _selection = null;
    }

    public void ToggleLayer()
    {
        // The index flips between 0 and 1. Switching layers keeps the current selection, even when
        // it is on the layer being hidden.
        _layerIndex = _layerIndex != 0 ? 0 : 1;
        if (_layerIndex == 0)
        {
            Activate(_layer1);
            Deactivate(_layer2);
        }
        else
        {
            Activate(_layer2);
            Deactivate(_layer1);
        }
    }

    private void Activate(GameObject[] layer)
    {
        foreach (var elem in layer)
        {
            elem.SetActive(true);
        }
    }
    
    private void Deactivate(GameObject[] layer)
    {
        foreach (var elem in layer)
        {
            elem.SetActive(false);
        }
    }

    private void OnPartSelectedHandler(object sender, EventArgs e)
    {
        var selection = (UIBodyPart)sender;
        // Selecting the part that is already selected is ignored, so it is not unselected and
        // selected again.
        if (selection == _selection)
            return;
        
        _selection?.Unselect();
        _selection = selection;
        _selection?.Select();
    }
}
