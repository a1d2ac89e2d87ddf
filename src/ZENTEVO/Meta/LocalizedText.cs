/*
 * Text stored as a list of entries, one per language. Value looks up the entry for the static
 * Language field. That field is shared by every instance and defaults to German, so changing it
 * switches every text at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZENTEVO.Meta
{
    using Model;
    
    [Serializable]
    public struct LocalizedText
    {
        public static SystemLanguage Language = SystemLanguage.German;
        
        public List<LocalizedTextEntry> _entries;

        public string Value { get { return Get(Language); } }

        public string Get(SystemLanguage language)
        {
            // The first entry for the language wins; a missing entry or a null value gives an
            // empty string.
            return _entries.FirstOrDefault(e => e.language == language)?.Value ?? "";
        }

        public void AddEntry(LocalizedTextEntry entry)
        {
            // Because this is a struct, call AddEntry on the stored field: on a copy, a newly
            // created list is lost.
            if (_entries == null) _entries = new List<LocalizedTextEntry>();
            _entries.Add(entry);
        }
    }
    
    [Serializable]
    public class LocalizedTextEntry
    {
        public SystemLanguage language;
        public string value;

        public string Value { get { return value; } }

        public LocalizedTextEntry(SystemLanguage language, string value)
        {
            this.language = language;
            this.value = value;
        }
    }
}
