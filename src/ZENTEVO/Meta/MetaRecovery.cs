/*
 * Asset for a recovery exercise. Its solution is a comma-separated list of item ids or tags: plain
 * entries are required, entries prefixed with ! are forbidden, and * allows any filler. The three
 * methods split the same string and read these three parts.
 */
using System;
using UnityEngine;
using System.Linq;

namespace ZENTEVO.Meta
{
    using Model;
    
    [CreateAssetMenu(fileName = "Recovery exercise",
                     menuName = "Panik Im Spital/Meta/Recovery exercise",
                     order = 3)]
    public class MetaRecovery : AbstractMetaExercise
    {
        public const char ItemSeparator = ',';
        public const string ExcludeChar = "!";
        public const string AnyItem = "*";

        public MetaWord _word;
        public LocalizedText _texts;
        public string _solution; 

        public MetaWord Word { get { return _word; } }
        public string Text { get { return _texts.Value; } }
        public string Solution { get { return _solution; } }

        /// <summary>
        /// For "fruit,!sugar,*" this returns fruit; empty entries, as from doubled commas, are
        /// skipped.
        /// </summary>
        public string[] GetRequiredItems() => _solution.Split(ItemSeparator).Where(s => !s.StartsWith(ExcludeChar) && s != AnyItem && !String.IsNullOrEmpty(s)).ToArray();
        /// <summary>
        /// The same input gives sugar; TrimStart removes every leading !, so !!salt also yields
        /// salt.
        /// </summary>
        public string[] GetForbiddenItems() => _solution.Split(ItemSeparator).Where(s => s.StartsWith(ExcludeChar) && s != AnyItem && !String.IsNullOrEmpty(s)).Select(s => s.TrimStart(Char.Parse(ExcludeChar))).ToArray();
        /// <summary>
        /// True when any entry is exactly *.
        /// </summary>
        public bool CanFillWithAny() => _solution.Split(ItemSeparator).Where(s => s == AnyItem).Count() > 0;
    }
}
