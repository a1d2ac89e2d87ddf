/*
 * Shows one dialogue panel with a character, text and optional answer buttons. Static calls
 * forward to the instance registered in Awake, so Show and Hide need Awake to have run. Each
 * option gets its array index through SetText, and its click is re-raised through the static
 * OptionClicked event.
 */
using System;
using ZENTEVO.Model;
using TMPro;
using UnityEngine;

public class UIDialogue : UIView
{
    [SerializeField]
    private UICharacter _character;

    [SerializeField]
    private TextMeshProUGUI _text;

    [SerializeField]
    private Transform _options;

    [SerializeField]
    private UIDialogueOption _optionPrefab;

    private static UIDialogue _instance;

    public static event EventHandler<UIDialogueOptionClickedEventArgs> OptionClicked;

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    public void Start()
    {
        // Starts hidden, and _Show reactivates it.
        gameObject.SetActive(false);
    }

    public static void Show(Character character, string text, bool center = false, string[] options = null)
    {
        _instance._Show(character, text, center, options);
    }


    public static void Hide()
    {
        // Only plays the hide feedbacks; nothing here deactivates the object.
        _instance._hideFeedbacks?.PlayFeedbacks();
    }


    private void _Show(Character character, string text, bool center, string[] options)
    {
        ClearOptions();
        _character.SetCharacter(character);
        _text.text = text;
        gameObject.SetActive(true);
        _showFeedbacks?.PlayFeedbacks();
        var r = GetComponent<RectTransform>();
        // Insets the right edge by 320 units when centered and 640 otherwise, keeping the vertical
        // offset.
        r.offsetMax = new Vector2(center ? -320 : -640, r.offsetMax.y);
        if (options != null)
            for (var i = 0; i < options.Length; i++)
            {
                var uiOption = Instantiate(_optionPrefab, _options, false);
                uiOption.SetText(options[i], i);
                uiOption.Clicked += OnOptionClickedHandler;
            }
    }


    private void OnOptionClickedHandler(object sender, UIDialogueOptionClickedEventArgs e)
    {
        OptionClicked?.Invoke(this, e);
    }


    private void ClearOptions()
    {
        // Destroy takes effect at the end of the frame, so destroying children while iterating
        // does not disturb the loop.
        foreach (Transform t in _options)
            Destroy(t.gameObject);
    }
}
