/*
 * Asset for a single word whose localized texts give its Name in the current language and its
 * Source in French. GetModel copies the id and the current-language text into a Word.
 */
using UnityEngine;

namespace ZENTEVO.Meta
{
    using Model;

    [CreateAssetMenu(fileName = "Word",
                     menuName = "Panik Im Spital/Meta/Word",
                     order = 1)]
    public class MetaWord : ScriptableObject
    {
        [ReadOnly]
        public string _id;

        public LocalizedText _texts;

        public string Name { get { return _texts.Value; } }
        public string Source { get { return _texts.Get(SystemLanguage.French); } }
        public string Id { get { return _id; } }

        public Word GetModel()
        {
            return new Word(_id, _texts.Value);
        }
    }
}
