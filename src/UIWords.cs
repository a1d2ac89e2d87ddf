/*
 * Rebuilds the word collection with one category panel per category and passes the same unlocked
 * and new id lists down to each panel.
 */
using System.Collections.Generic;
using ZENTEVO.Meta;
using UnityEngine;

public class UIWords : UIContainer
{
    [SerializeField] private UICategory _category;

    public void Set(MetaCategory[] categories, IList<string> unlockedWords, IList<string> newWords)
    {
        Clear();

        foreach (MetaCategory category in categories)
        {
            UICategory uiCategory = Instantiate(_category);
            // Passing false keeps the prefab's local layout values under the container instead of
            // preserving its world position.
            uiCategory.transform.SetParent(_container, false);
            uiCategory.Set(category, unlockedWords, newWords);
        }
    }
}
