/*
 * Gives static access to the last-awakened letterbox, toggling its animator's Visible flag. Show
 * and Hide need Awake to have run first.
 */
using UnityEngine;

public class UILetterBox : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    private static UILetterBox _instance;

    void Awake()
    {
        _instance = this;
    }

	public static void Show()
    {
        _instance._animator.SetBool("Visible", true);
    }

    public static void Hide()
    {
        _instance._animator.SetBool("Visible", false);
    }
}
