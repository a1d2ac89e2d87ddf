/*
 * Asset that groups words under a localized name, with a flag saying whether its entries are
 * sentences. Words returns the stored list itself, so changes made through it or through AddWord
 * alter the asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZENTEVO.Meta
{
    [CreateAssetMenu(fileName = "Category",
                     menuName = "Panik Im Spital/Meta/Category",
                     order = 1)]
    public class MetaCategory : ScriptableObject
    {
        public string _id;
        public bool _containsSentences;
        
        public LocalizedText _name;
        public List<MetaWord> _words;

        public string Name { get { return _name.Value; } }
        public IList<MetaWord> Words { get { return _words; } }
        public bool ContainsSentences { get {return _containsSentences; } }

        public MetaCategory()
        {
            // Starts with an empty list so that AddWord works before anything else is assigned.
            _words = new List<MetaWord>();
        }

        public void AddWord(MetaWord word)
        {
            _words.Add(word);
        }
    }
}
