/*
 * Holds the exercise catalogue, the ids of exercises completed earlier, the picking rules, the
 * food items and the tutorial flag, and chooses which exercise to give next. GetExercise keeps the
 * enabled exercises of the requested type, only tutorial ones in tutorial mode. It weights each
 * one by its history in this game and in earlier games, then draws an id from a list in which each
 * id appears as many times as its weight.
 */
using ZENTEVO.Meta;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZENTEVO.Model
{
    public class Meta
    {
        /// <summary>
        /// Ids of exercises completed before this game, used for the out-of-game weight.
        /// </summary>
        private IList<string> _completedExercises { get; }
        public MetaPickingRules PickingRules { get; }
        public IList<RecoveryFoodItem> FoodItems { get; }
        private bool _isTutorial;
        private IMetaExercise[] _exercises;
        public bool IsTutorial => _isTutorial;


        public Meta(IList<string> completedExercises, IMetaExercise[] exercises, MetaPickingRules pickingRules, MetaRecoveryFoodItem[] foodItems, bool isTutorial)
        {
            _completedExercises = completedExercises;
            _exercises = exercises;
            PickingRules = pickingRules;
            _isTutorial = isTutorial;
            // Each food item is turned into a model once, here.
            FoodItems = foodItems.Select(f => f.GetModel()).ToList();
        }

        /// <summary>
        /// In tutorial mode only tutorial exercises qualify, and disabled ones never do.
        /// </summary>
        public T[] GetExercises<T>() where T : IMetaExercise
        {
            return _exercises.Where(e =>
            {
                if (!_isTutorial || (_isTutorial && e.Tutorial))
                {
                    if (e.IsEnabled)
                        return e is T;
                }
                return false;
            }).Select(e => (T)e).ToArray();
        }

        /// <summary>
        /// Ignores the tutorial flag and picks from every enabled exercise of the type.
        /// </summary>
        public T GetRandomExercise<T>() where T : IMetaExercise
        {
            var exercisesOfType = _exercises.Where(e => e.IsEnabled && e is T).Select(e => (T)e).ToArray();
            return exercisesOfType.GetRandomItem();
        }

        /// <summary>
        /// Weights, in order of precedence: the latest pick in this game was completed, it failed,
        /// the exercise was completed in an earlier game, or it was never completed nor picked.
        /// </summary>
        public T GetExercise<T>(IList<IExercise> pickedExercises) where T : IMetaExercise
        {
            var possibleExercises = GetExercises<T>();
            IDictionary<string, int> chances = new Dictionary<string, int>();
            foreach (var exercise in possibleExercises)
            {
                // A duplicate id is logged and skipped.
                if (chances.ContainsKey(exercise.Id))
                {
                    Debug.LogWarning("There are at least 2 exercises with the same id " + exercise.Id);
                    continue;
                }
                chances.Add(exercise.Id, 0);
                // Exercises among the last noRepickFailedExTreshold picks of this kind (matched by
                // the ids of the possible exercises) keep weight 0 and are not repicked.
                if (pickedExercises.Where(e => possibleExercises.Any(p => p.Id == e.Id)).Reverse().Take(PickingRules.noRepickFailedExTreshold).FirstOrDefault(e => e.Id == exercise.Id) == null)
                {
                    // Reversing looks from the newest pick, so the latest attempt decides the
                    // weight.
                    var picked = pickedExercises.Reverse().FirstOrDefault(c => c.Id == exercise.Id);
                    if (picked != null && picked.IsCompleted)
                        chances[exercise.Id] = PickingRules.weightForCompletedExInGame;
                    else if (picked != null && picked.IsFailed)
                        chances[exercise.Id] = PickingRules.weightForFailedExInGame;
                    else if (HasBeenCompletedOnce(exercise.Id))
                        chances[exercise.Id] = PickingRules.weightForCompletedExNotIntGame;
                    else
                        chances[exercise.Id] = PickingRules.weightForNeverCompletedNorPicked;
                }
            }
            var finalList = new List<string>();
            foreach (var chance in chances)
            {
                // Example: weights A=3 and B=1 give the list A, A, A, B, so A is drawn with a
                // chance of 3 in 4.
                for (int i = 0; i < chance.Value; i++)
                {
                    finalList.Add(chance.Key);
                }
            }

            // With every weight at 0 the list is empty, and no id is chosen.
            var chosenId = finalList.Count > 0 ? finalList.GetRandomItem() : null;
            if (chosenId != null)
            {
                return possibleExercises.FirstOrDefault(e => e.Id == chosenId);
            }

            // Reached when every weight is 0, falling back to any possible exercise, recently
            // picked ones included.
            return possibleExercises.GetRandomItem();
        }

        /// <summary>
        /// Matches by exact id in the earlier-completed list.
        /// </summary>
        private bool HasBeenCompletedOnce(string uid) => _completedExercises.Contains(uid);
    }
}
