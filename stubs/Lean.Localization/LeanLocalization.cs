// Stand-in for Lean Localization: phrases are assets of the game data (Resources), each with its
// text per language; GetTranslationText gives the text in the current language, or null.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanPhrase : ScriptableObject
    {
        [Serializable]
        public class Entry
        {
            public string Language;
            public string Text;
        }

        public List<Entry> Entries = new List<Entry>();
    }

    public static class LeanLocalization
    {
        public static string CurrentLanguage = "French";

        public static string GetTranslationText(string name)
            => Resources.LoadAll<LeanPhrase>("").FirstOrDefault(p => p.name == name)?
                .Entries.FirstOrDefault(e => e.Language == CurrentLanguage)?.Text;
    }
}
