/*
 * Makes an answer option that stores its text and its position in the option list. OnClicked
 * raises Clicked with that position, so one listener can handle all options.
 */
using System;
using TMPro;
using UnityEngine;

public class UIDialogueOption : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI _text;
    private int _index;

    public event EventHandler<UIDialogueOptionClickedEventArgs> Clicked; 
    
    public void SetText(string text, int index)
    {
        _text.text = text;
        _index = index;
    }

    public void OnClicked()
    {
        // The index sent is the one from the last SetText call, or 0 if SetText was never called.
        Clicked?.Invoke(this, new UIDialogueOptionClickedEventArgs(_index));
    }
}

/// <summary>
/// Carries the index of the option that was clicked.
/// </summary>
public class UIDialogueOptionClickedEventArgs: EventArgs
{
    public int Index { get; }

    public UIDialogueOptionClickedEventArgs(int index)
    {
        Index = index;
    }
}
