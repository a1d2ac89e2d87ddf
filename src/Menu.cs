/*
 * Drives the main menu: Start restores the saved nickname and skin from PlayerPrefs, loads
 * persisted progress, and fills the word collection, counter, progress bar and highscore. The
 * start buttons write the current nickname and skin back to PlayerPrefs, set the static tutorial
 * flag and play the load feedbacks. ResetData wipes all PlayerPrefs and reloads this scene, so
 * Start rebuilds the menu from the cleared data.
 */
using System.Linq;
using MoreMountains.Feedbacks;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Word = ZENTEVO.Model.Word;
using MetaCategory = ZENTEVO.Meta.MetaCategory;

public class Menu : MonoBehaviour
{
    [SerializeField] private MMFeedbacks _loadGameFeedbacks;
    [SerializeField] private TMP_InputField _nickname;
    [SerializeField] private CharacterSkin _characterSkin;
    [SerializeField] private SkeletonGraphic _skeletonGraphic;
    [SerializeField] private TextMeshProUGUI _wordsCounter;
    [SerializeField] private Image _wordsProgressBar;
    [SerializeField] private TextMeshProUGUI _highscore;
    [SerializeField] private UIWords _uiWords;

    [SerializeField] private GameObject _resetConfirmPopup;
    [SerializeField] private GameObject _tutorialButton;

    private PersistenceService _persistence;

    private void Awake()
    {
        // Hides the reset popup at load whatever state the scene saved it in, so it only appears
        // through OpenResetConfirm.
        _resetConfirmPopup.SetActive(false);
    }

    private void Start()
    {
        var cachedNickname = PlayerPrefs.GetString("nickname");
        if (!string.IsNullOrEmpty(cachedNickname))
        {
            _nickname.text = cachedNickname;
        }

        // An empty or missing "skin" key means no character has been saved yet, so a new skin is
        // generated instead.
        var cachedSkin = PlayerPrefs.GetString("skin");
        if (!string.IsNullOrEmpty(cachedSkin))
        {
            _characterSkin.SetSkin(cachedSkin);
        }
        else
        {
            _characterSkin.GenerateSkin();
        }

        // The animation name carries the skin's color as a suffix, so a color value c plays the
        // track named "idle c".
        _skeletonGraphic.AnimationState.SetAnimation(0, "idle " + _characterSkin.SkinColor.color, false);

        _persistence = new PersistenceService();
        _persistence.Load();

        // The tutorial replay button only appears once persistence records the tutorial as
        // completed.
        _tutorialButton.SetActive(_persistence.IsTutorialDone);

        MetaCategory[] categories = Resources.LoadAll<MetaCategory>("");
        _uiWords.Set(categories, _persistence.UnlockedWordsUids, ZENTEVO.Model.Game.NewWords.Select((Word w) => w.Id).ToList());

        int unlocked = _persistence.UnlockedWordsUids.Count;
        int total = categories.Sum(c => c.Words.Count);

        _wordsCounter.text = string.Format("{0}/{1}", unlocked, total);
        // With 12 of 48 words unlocked the fill is 0.25; the clamp keeps the bar full if the
        // unlocked count exceeds the current total.
        _wordsProgressBar.fillAmount = Mathf.Clamp01((float) unlocked / total);

        _highscore.text = _persistence.Highscore.ToString();
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void OpenResetConfirm()
    {
        _resetConfirmPopup.SetActive(true);
    }

    public void CancelReset()
    {
        _resetConfirmPopup.SetActive(false);
    }

    public void GeneratePlayerSkin(string gender)
    {
        _characterSkin.GenerateSkin(gender);
        _skeletonGraphic.AnimationState.SetAnimation(0, "idle " + _characterSkin.SkinColor.color, false);
    }

    public void ResetData()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void StartGame()
    {
        // Forces the tutorial on a first run and skips it once persistence records it as done.
        Game.StartTutorial = !_persistence.IsTutorialDone;
        SetPlayer();
        _loadGameFeedbacks.PlayFeedbacks();
    }

    public void StartTutorial()
    {
        SetPlayer();
        Game.StartTutorial = true;
        _loadGameFeedbacks.PlayFeedbacks();
    }

    private void SetPlayer()
    {
        PlayerPrefs.SetString("nickname", _nickname.text);
        PlayerPrefs.SetString("skin", _characterSkin.ToString());
    }
}
