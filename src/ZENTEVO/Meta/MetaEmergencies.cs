/*
 * Asset for an emergencies exercise: a word, a localized introduction and a set of questions.
 * GetQuestionsAsText turns each stored question, in order, into an EmergenciesQuestion. In each
 * one, the correct option and the two wrong options become string arrays in the current language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZENTEVO.Meta
{
    using Model;

    [CreateAssetMenu(fileName = "Emergencies exercise",
                     menuName = "Panik Im Spital/Meta/Emergencies exercise",
                     order = 5)]
    public class MetaEmergencies : AbstractMetaExercise
    {
        public MetaWord _word;
        public LocalizedText _introduction;
        public MetaEmergenciesQuestion[] _questions;
        
        public MetaWord Word { get { return _word; } }
        public string Text { get { return _introduction.Value; } }

        public EmergenciesQuestion[] GetQuestionsAsText()
        {
            IList<EmergenciesQuestion> result = new List<EmergenciesQuestion>();
            foreach(var meta in _questions)
            {
                result.Add(meta.GetModel());
            }
            return result.ToArray();
        }
    }

    [Serializable]
    public class MetaEmergenciesQuestion
    {
        public LocalizedText[] _correct;
        public LocalizedText[] _wrong1;
        public LocalizedText[] _wrong2;

        /// <summary>
        /// Only the first two wrong option sets are kept; passing fewer than two throws
        /// IndexOutOfRangeException.
        /// </summary>
        public MetaEmergenciesQuestion(LocalizedText[] correctOption, LocalizedText[][] wrongOptions)
        {
            _correct = correctOption;
            _wrong1 = wrongOptions[0];
            _wrong2 = wrongOptions[1];
        }

        public EmergenciesQuestion GetModel()
        {
            // Text values are resolved when this is called, so after a language change it must be
            // called again.
            return new EmergenciesQuestion(GetTextValues(_correct), new string[][] { GetTextValues(_wrong1), GetTextValues(_wrong2) });
        }

        private string[] GetTextValues(LocalizedText[] texts)
        {
            // A LocalizedText with no entry for the current language yields an empty string here.
            return texts.Select(t => t.Value).ToArray();
        }
    }
}
