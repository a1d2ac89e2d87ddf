/*
 * Models a recovery exercise in which the player serves food items to a patient. The constructor
 * builds up to five options: required entries first, then forbidden ones, then other catalogue
 * items. It then maps each entry to a matching item. Solve checks the served items against the
 * required and forbidden ids or tags, counts the attempt and stores the result. Complete advances
 * the patient, while Fail makes it leave and triggers failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZENTEVO.Model
{
    public class RecoveryExercise : Exercise<RecoveryExerciseInput, RecoveryExerciseResult>
    {
        public string Text { get; }
        public RecoveryFoodItem[] Options { get; }

        private const int MaxOptions = 5;
        private readonly string[] _required;
        private readonly string[] _forbidden;
        private readonly bool _anyFill;
        private readonly IList<RecoveryFoodItem> _allItems;

        public RecoveryExercise(string id, Patient patient, string text, string[] required, string[] forbidden,
            bool anyFill, IList<RecoveryFoodItem> allItems, Word word) : base(id, word, patient)
        {
            _required = required;
            _forbidden = forbidden;
            _anyFill = anyFill;
            _allItems = allItems;
            Text = text;
            var optionsStr = new List<string>(required);
            // Required entries always come first, and forbidden entries fill the remaining slots
            // up to MaxOptions. If there are five or more required entries, the Take count is zero
            // or negative, so no forbidden entry is added.
            optionsStr = optionsStr.Concat(_forbidden.Shuffle().Take(Mathf.Min(_forbidden.Length, MaxOptions - optionsStr.Count))).ToList();
            // Other catalogue ids not already listed fill any free slots; for example, one
            // required and two forbidden entries leave two slots.
            var rest = _allItems.Shuffle().Select(i => i.Id).Where(s => !optionsStr.Contains(s));
            optionsStr = optionsStr.Concat(rest.Take(Mathf.Min(rest.Count(), MaxOptions - optionsStr.Count))).ToList();
            IList<RecoveryFoodItem> options = new List<RecoveryFoodItem>();
            foreach (string option in optionsStr)
            {
                // An entry may be an id or a tag, so the item chosen is one that matches it and
                // has not been picked yet. When no such item is left the entry is dropped, so
                // Options can end up shorter than the list.
                RecoveryFoodItem item = _allItems.Where(i => i.Is(option) && !options.Select(o => o.Id).Contains(i.Id))
                    .ToList()
                    .Shuffle()
                    .FirstOrDefault();
                if (item != null) options.Add(item);
            }
            Options = options.ToArray();
        }

        public override RecoveryExerciseResult Solve(RecoveryExerciseInput input)
        {
            // Every required id or tag must be matched by at least one served item.
            bool hasRequired = _required.Where(s => input.Has(s)).Count() == _required.Length;
            // True when no forbidden entry is served.
            bool hasNoForbidden = _forbidden.Where(s => input.Has(s)).Count() == 0;
            // Unless the solution allows any filler, every served item must match a required id or
            // tag. With fruit required, serving an apple tagged fruit together with bread lacking
            // that tag gives 1 of 2, so the check fails.
            bool fillsEnough = _anyFill || input.Items.Where(i => i.IsIn(_required)).Count() == input.Items.Length;
            // The attempt counter is raised before the result is built, so the first call records
            // attempt 1.
            return (RecoveryExerciseResult)(_result = new RecoveryExerciseResult(++_tentatives, hasRequired && hasNoForbidden && fillsEnough));
        }

        public override void Complete()
        {
            base.Complete();
            _patient.NextStep();
        }

        public override void Fail()
        {
            // The base state change runs first; the patient then leaves before its failure is
            // triggered.
            base.Fail();
            _patient.Leave();
            _patient.TriggerFailure();
        }
    }

    public class RecoveryExerciseResult : ExerciseResult
    {
        public const int SCORE_MAX = 60;
        public const int SCORE_MIN = 45;

        public int Tentatives { get; }

        public RecoveryExerciseResult(int tentatives, bool isCorrect)
        {
            Tentatives = tentatives;
            IsCorrect = isCorrect;
            // A correct answer scores 60 on the first attempt and 45 on any later attempt; a wrong
            // answer scores 0.
            Score = IsCorrect ? Tentatives > 1 ? SCORE_MIN : SCORE_MAX : 0;
        }
    }

    public class RecoveryExerciseInput : ExerciseInput
    {
        public RecoveryFoodItem[] Items { get; }

        public RecoveryExerciseInput(RecoveryFoodItem[] items)
        {
            Items = items;
        }

        /// <summary>
        /// True when any served item has this id or carries it as a tag.
        /// </summary>
        public bool Has(string item)
        {
            return Items.FirstOrDefault(i => i.Is(item)) != null;
        }
    }

    public class RecoveryFoodItem
    {
        public string Id { get; }
        public string[] Tags { get; }
        public Sprite Sprite { get; }

        public RecoveryFoodItem(string id, string[] tags, Sprite sprite)
        {
            Id = id;
            Tags = tags;
            Sprite = sprite;
        }

        public bool Is(string idOrTag) => Id == idOrTag || Tags.Contains(idOrTag);

        /// <summary>
        /// True when the item's id, or any of its tags, appears in the given list.
        /// </summary>
        public bool IsIn(string[] idsOrTags) => idsOrTags.Contains(Id) || Tags.Where(t => idsOrTags.Contains(t)).Count() > 0;
    }
}
