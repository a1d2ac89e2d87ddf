/*
 * Holds the unlocked word ids, the completed exercise ids, the highscore and a tutorial flag, and
 * stores them in PlayerPrefs. Each id list is saved as one string joined by ';'. Load reads
 * everything, and Save writes only the two lists. The highscore and the tutorial flag are written
 * as soon as they change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PersistenceService
{
    public IList<string> UnlockedWordsUids{ get => _wordsUids; }
    public IList<string> CompletedExercises{ get => _completedExercises; }
    public int Highscore{ get => _highscore; }
    public bool IsTutorialDone { get => _isTutorialDone; }

    private const string StorageKeyWords = "words";
    private const string StorageKeyHighscore = "highscore";
    private const string StorageKeyExercises = "exercises";
    private const string StorageKeyTutorialDone = "tutorial";

    private const char UidSeparator = ';';
    private List<string> _wordsUids;
    private List<string> _completedExercises;
    private int _highscore;
    private bool _isTutorialDone;

    public PersistenceService()
    {
        _wordsUids = new List<string>();
        _completedExercises = new List<string>();
    }

    /// <summary>
    /// Returns true only when the id was new. Nothing is stored until Save runs.
    /// </summary>
    public bool AddWord(string uid)
    {
        if (!_wordsUids.Contains(uid))
        {
            _wordsUids.Add(uid);
            return true;
        }
        return false;
    }

    public bool AddExercise(string uid)
    {
        if (!_completedExercises.Contains(uid))
        {
            _completedExercises.Add(uid);
            return true;
        }
        return false;
    }

    public void Load()
    {
        Load(ref _wordsUids, StorageKeyWords);
        Load(ref _completedExercises, StorageKeyExercises);
        _highscore = PlayerPrefs.GetInt(StorageKeyHighscore, 0);
        // Any non-empty stored value counts as the tutorial being done.
        _isTutorialDone = !string.IsNullOrEmpty(PlayerPrefs.GetString(StorageKeyTutorialDone));
    }

    private void Load(ref List<string> uids, string storageKey)
    {
        var string_uids = PlayerPrefs.GetString(storageKey, null);
        // If the key is absent or empty, the list keeps its current contents instead of being
        // cleared.
        if (!string.IsNullOrEmpty(string_uids))
        {
            uids = new List<string>(string_uids.Split(UidSeparator));
            // Empty entries are dropped. For example, "a;;b;" loads as ["a", "b"].
            uids = uids.Where(u => !string.IsNullOrEmpty(u)).ToList();
        }
    }

    public void SaveNewScore(int score)
    {
        // Only a higher score is written, so equal or lower scores leave the stored value as it
        // is.
        if (score > _highscore)
        {
            _highscore = score;
            PlayerPrefs.SetInt(StorageKeyHighscore, score);
        }
    }

    public void RecordTutorial()
    {
        // Only PlayerPrefs is changed here, so IsTutorialDone reports this only after the next
        // Load.
        PlayerPrefs.SetString(StorageKeyTutorialDone, "y");
    }

    public void Save()
    {
        Save(_wordsUids, StorageKeyWords);
        Save(_completedExercises, StorageKeyExercises);
    }

    private void Save(List<string> uids, string storageKey)
    {
        // An empty list is not written, so any earlier stored value for that key stays.
        if (uids.Count > 0)
        {
            PlayerPrefs.SetString(storageKey, string.Join(UidSeparator.ToString(), uids));
        }
    }
}
