/*
 * Asset for a surgery exercise: a word, an answer id string and localized text. Text resolves in
 * the current language each time it is read.
 */
using UnityEngine;

namespace ZENTEVO.Meta
{
    using Model;
    
    [CreateAssetMenu(fileName = "Surgery exercise",
                     menuName = "Panik Im Spital/Meta/Surgery exercise",
                     order = 3)]
    public class MetaSurgery : AbstractMetaExercise
    {
        public MetaWord _word;
        public string _answerId; 
        public LocalizedText _texts;

        public MetaWord Word { get { return _word; } }
        public string AnswerId { get { return _answerId; } }
        public string Text { get { return _texts.Value; } }
    }
}
