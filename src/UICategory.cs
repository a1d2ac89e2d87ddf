/*
 * Builds one category panel: it clears old entries, spawns a word tile per category word under the
 * container, flags each tile unlocked or new by whether its id appears in the given lists, and
 * shows the unlocked count. Sentence categories switch the grid to a single wide column.
 */
using System.Collections.Generic;
using System.Linq;
using ZENTEVO.Meta;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICategory : UIContainer
{
    [SerializeField] private UIWord _word;

    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private TextMeshProUGUI _amount;

    public void Set(MetaCategory category, IList<string> unlockedWords, IList<string> newWords)
    {
        Clear();

        _name.text = category.Name;

        IList<UIWord> words = new List<UIWord>();
        foreach (MetaWord word in category.Words)
        {
            UIWord uiWord = Instantiate(_word);
            uiWord.transform.SetParent(_container, false);

            uiWord.Set(word, unlockedWords.Contains(word.Id), newWords.Contains(word.Id));

            UIScale uiScale = uiWord.GetComponent<UIScale>();
            // Quarters the hover growth for tiles inside a category, so an upscale of (0.2, 0.2,
            // 0) becomes (0.05, 0.05, 0).
            uiScale.Upscale /= 4.0f;

            words.Add(uiWord);
        }

        // Counts from the tiles just built, so a category with 3 of its 10 words unlocked shows
        // "3/10".
        _amount.text = string.Format("{0}/{1}", words.Count(w => w.IsUnlocked), category.Words.Count);

        if (category.ContainsSentences)
        {
            GridLayoutGroup grid = _container.GetComponent<GridLayoutGroup>();
            Vector2 cellSize = grid.cellSize;
            // Sentences need a wide row, so cells become 1135 units across and the grid holds one
            // per row.
            cellSize.x = 1135.0f;
            grid.cellSize = cellSize;
            grid.constraintCount = 1;
        }
    }
}
