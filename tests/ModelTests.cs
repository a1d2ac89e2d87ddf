/*
 * Checks the model's rules directly on the model classes, without the host. Meta exercises are
 * built with ScriptableObject.CreateInstance, with some fields set by reflection. They are wrapped
 * in a Model.Meta with picking rules and food mirroring Food, then played through a Game by
 * executing command objects against it. Parallel runs are turned off for the whole assembly
 * because these tests and Play.Start all read and clear the same global PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZENTEVO.Meta;
using ZENTEVO.Model;
using Model = ZENTEVO.Model;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The model's rules, on the model classes.</summary>
    public class ModelTests
    {
        /// <summary>
        /// Default rules for Meta when a test passes none: every weight and the threshold set to 1.
        /// </summary>
        private static readonly MetaPickingRules EvenRules = new MetaPickingRules
        {
            weightForCompletedExInGame = 1, weightForFailedExInGame = 1, weightForCompletedExNotIntGame = 1,
            weightForNeverCompletedNorPicked = 1, noRepickFailedExTreshold = 1,
        };

        /// <summary>
        /// A property, so each access builds fresh items. Tags: suppe and fleisch are "warm", apfel
        /// and banane "obst", kuchen "suess", brot and wasser none.
        /// </summary>
        private static RecoveryFoodItem[] Food => new[]
        {
            new RecoveryFoodItem("suppe", new[] { "warm" }, null), new RecoveryFoodItem("apfel", new[] { "obst" }, null),
            new RecoveryFoodItem("banane", new[] { "obst" }, null), new RecoveryFoodItem("fleisch", new[] { "warm" }, null),
            new RecoveryFoodItem("kuchen", new[] { "suess" }, null), new RecoveryFoodItem("brot", new string[0], null),
            new RecoveryFoodItem("wasser", new string[0], null),
        };

        /// <summary>
        /// First throws on an unknown id, so only ids in Food may be served.
        /// </summary>
        private static RecoveryFoodItem Item(string id) => Food.First(f => f.Id == id);

        private static MetaWord Word(string id)
        {
            // Each word carries a single German text equal to its id.
            var word = ScriptableObject.CreateInstance<MetaWord>();
            word._id = id;
            word._texts.AddEntry(new LocalizedTextEntry(SystemLanguage.German, id));
            return word;
        }

        /// <summary>
        /// _word and _texts are set through typeof(T).GetField, which finds only public fields.
        /// Each exercise gets word "word-&lt;id&gt;" and German text "Text &lt;id&gt;".
        /// </summary>
        private static T Exercise<T>(string id, bool tutorial = false, bool enabled = true) where T : AbstractMetaExercise
        {
            var meta = ScriptableObject.CreateInstance<T>();
            meta._id = id;
            meta._isEnabled = enabled;
            meta._tutorial = tutorial;
            typeof(T).GetField("_word").SetValue(meta, Word("word-" + id));
            var text = new LocalizedText();
            text.AddEntry(new LocalizedTextEntry(SystemLanguage.German, "Text " + id));
            typeof(T).GetField("_texts").SetValue(meta, text);
            return meta;
        }

        /// <summary>
        /// The answers set here, Patient, "arm" and "suppe", are the ones Answer gives as right.
        /// </summary>
        private static IMetaExercise[] AllKinds()
        {
            var admission = Exercise<MetaAdmission>("admission");
            admission._patientType = PatientType.Patient;
            var surgery = Exercise<MetaSurgery>("surgery");
            surgery._answerId = "arm";
            var recovery = Exercise<MetaRecovery>("recovery");
            recovery._solution = "suppe";
            return new IMetaExercise[] { admission, surgery, recovery };
        }

        /// <summary>
        /// The meta food list copies the ids and tags of Food. With no arguments there is no saved
        /// completion, no tutorial and the even rules.
        /// </summary>
        private static Model.Meta Meta(IMetaExercise[] exercises, bool tutorial = false, MetaPickingRules? rules = null, IList<string> completed = null)
            => new Model.Meta(completed ?? new List<string>(), exercises, rules ?? EvenRules,
                Food.Select(f => { var m = ScriptableObject.CreateInstance<MetaRecoveryFoodItem>(); m._id = f.Id; m._tags = f.Tags; return m; }).ToArray(),
                tutorial);

        private static Model.Game NewGame(float duration = 100) => new Model.Game(duration, 0, Meta(AllKinds()));

        public static IEnumerable<object[]> Kinds() => new[]
        {
            new object[] { PatientState.Admission },
            new object[] { PatientState.Surgery },
            new object[] { PatientState.Recovery },
        };

        /// <summary>
        /// Wrong answers are Impostor, "bein" and kuchen; allowedTries is passed straight to each
        /// command.
        /// </summary>
        private static IExerciseCommand Answer(PatientState kind, bool right, int allowedTries) => kind switch
        {
            PatientState.Admission => new AdmissionCommand(right ? PatientType.Patient : PatientType.Impostor, allowedTries),
            PatientState.Surgery => new SurgeryCommand(new[] { right ? "arm" : "bein" }, allowedTries),
            _ => new RecoveryCommand(new[] { Item(right ? "suppe" : "kuchen") }, allowedTries),
        };

        [Theory]
        [MemberData(nameof(Kinds))]
        public void A_right_answer_scores_by_tries_and_a_second_wrong_one_fails(PatientState kind)
        {
            var game = NewGame();
            var patient = new Patient(PatientType.Patient, kind);
            game.StartExercise(patient);
            var first = Answer(kind, true, 1);
            first.Execute(game);
            Assert.True(first.Exercise.IsCompleted);
            // Indexing by (int)kind - 1 assumes Admission, Surgery and Recovery are 1, 2 and 3.
            // First-try scores are 30, 45 and 60.
            Assert.Equal(new[] { 30, 45, 60 }[(int)kind - 1], first.Exercise.Result.Score);

            var retried = new Patient(PatientType.Patient, kind);
            game.StartExercise(retried);
            // int.MaxValue tries keeps two wrong answers from failing the exercise. The late right
            // answer then scores 15 less per kind (15, 30, 45).
            Answer(kind, false, int.MaxValue).Execute(game);
            Answer(kind, false, int.MaxValue).Execute(game);
            var late = Answer(kind, true, int.MaxValue);
            late.Execute(game);
            Assert.True(late.Exercise.IsCompleted);
            Assert.Equal(new[] { 15, 30, 45 }[(int)kind - 1], late.Exercise.Result.Score);

            var failing = new Patient(PatientType.Patient, kind);
            var moods = new List<Patient.Mood>();
            failing.MoodChanged += (s, e) => moods.Add(e.Mood);
            game.StartExercise(failing);
            // With one allowed try, the first wrong answer leaves the exercise open and the second
            // fails it. The patient is then sent to LeaveStep with a last mood of Failed.
            Answer(kind, false, 1).Execute(game);
            Assert.False(game.Exercise.IsDone);
            Answer(kind, false, 1).Execute(game);
            Assert.True(game.Exercise.IsFailed);
            Assert.Equal(Patient.LeaveStep, failing.Step);
            Assert.Equal(Patient.Mood.Failed, moods.Last());
        }

        /// <summary>
        /// Two questions, each with one right and two wrong options, so every question offers three
        /// options.
        /// </summary>
        private static EmergenciesExercise Emergency(Patient patient) => new EmergenciesExercise("emergency", patient, "Hilfe!", new[]
        {
            new EmergenciesQuestion(new[] { "right 1", "reply 1" }, new[] { new[] { "wrong 1a", "no" }, new[] { "wrong 1b", "no" } }),
            new EmergenciesQuestion(new[] { "right 2", "reply 2" }, new[] { new[] { "wrong 2a", "no" }, new[] { "wrong 2b", "no" } }),
        }, new Model.Word("w", "w"));

        /// <summary>
        /// Finds the right option by matching first strings, so the test does not rely on the order
        /// of AllOptions.
        /// </summary>
        private static int Right(EmergenciesExercise e) => Array.FindIndex(e.CurrentQuestion.AllOptions, o => o[0] == e.CurrentQuestion.Correct[0]);

        [Fact]
        public void Emergencies_ask_their_questions_in_order_and_fail_on_a_wrong_answer_or_a_stop()
        {
            var game = NewGame();
            var exercise = Emergency(new Patient(PatientType.Static, PatientState.Emergencies));
            game.StartExercise(exercise);
            new EmergenciesCommand(Right(exercise)).Execute(game);
            Assert.Equal("right 2", exercise.CurrentQuestion.Correct[0]);
            Assert.False(exercise.IsDone);
            var last = new EmergenciesCommand(Right(exercise));
            last.Execute(game);
            Assert.True(exercise.IsCompleted);
            // Both right answers complete the exercise with a score of 250, and stopping
            // afterwards does not mark it failed.
            Assert.Equal(250, last.Result.Score);
            game.StopExercise();
            Assert.False(exercise.IsFailed);

            var wrong = Emergency(new Patient(PatientType.Static, PatientState.Emergencies));
            game.StartExercise(wrong);
            // (Right + 1) % 3 always picks another of the three options; e.g. right at 2 gives 0.
            new EmergenciesCommand((Right(wrong) + 1) % 3).Execute(game);
            Assert.True(wrong.IsFailed);
            Assert.Equal(Patient.LeaveStep, wrong.Patient.Step);

            var stopped = Emergency(new Patient(PatientType.Static, PatientState.Emergencies));
            game.StartExercise(stopped);
            new EmergenciesCommand(Right(stopped)).Execute(game);
            // Exiting after only the first question counts as a failure.
            new ExitExerciseCommand().Execute(game);
            Assert.True(stopped.IsFailed);
        }

        /// <summary>
        /// Empty lists become empty arrays through RemoveEmptyEntries. Entries may be ids ("suppe")
        /// or tags ("obst").
        /// </summary>
        private static bool Serves(string required, string forbidden, bool anyFill, params string[] served)
            => new RecoveryExercise("r", new Patient(PatientType.Patient, PatientState.Recovery), "", required.Split(',', StringSplitOptions.RemoveEmptyEntries),
                forbidden.Split(',', StringSplitOptions.RemoveEmptyEntries), anyFill, Food, null)
                .Solve(new RecoveryExerciseInput(served.Select(Item).ToArray())).IsCorrect;

        [Fact]
        public void Recovery_solutions_need_their_ids_and_tags_refuse_forbidden_food_and_fill_only_with_a_star()
        {
            // One warm item plus one "obst" item passes, and a missing "obst" fails. Forbidden
            // fleisch fails even with anyFill. An extra kuchen passes only when anyFill is true.
            Assert.True(Serves("suppe,obst", "", false, "suppe", "banane"));
            Assert.False(Serves("suppe,obst", "", false, "suppe"));
            Assert.False(Serves("suppe", "fleisch", true, "suppe", "fleisch"));
            Assert.False(Serves("suppe", "", false, "suppe", "kuchen"));
            Assert.True(Serves("suppe", "", true, "suppe", "kuchen"));
        }

        [Fact]
        public void Recovery_options_hold_the_required_and_forbidden_food_fill_up_to_five_and_drop_unknown_entries()
        {
            // "nichts" matches no food and is dropped. Options are distinct: required apfel first,
            // then forbidden fleisch, then two fillers.
            var exercise = new RecoveryExercise("r", new Patient(PatientType.Patient, PatientState.Recovery), "", new[] { "apfel", "nichts" },
                new[] { "fleisch" }, false, Food, null);
            var ids = exercise.Options.Select(o => o.Id).ToList();
            Assert.Equal(4, ids.Count);
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.Equal(new[] { "apfel", "fleisch" }, ids.Take(2));

            // Required "obst" plus five forbidden items would be six; the list is cut to five and
            // still starts with an "obst" item.
            var full = new RecoveryExercise("r", new Patient(PatientType.Patient, PatientState.Recovery), "", new[] { "obst" },
                new[] { "fleisch", "kuchen", "brot", "wasser", "suppe" }, true, Food, null);
            Assert.Equal(5, full.Options.Length);
            Assert.Contains(full.Options[0].Id, new[] { "apfel", "banane" });
        }

        [Fact]
        public void The_timer_ends_the_round_and_events_pop_only_with_no_exercise_open_and_two_seconds_after_a_stop()
        {
            // Trace with a 10 s round: at 4 s an exercise opens and nothing pops by 6 s. The
            // exercise stops at 6 s, and by 7 s (1 s after) still nothing pops. At 8.5 s (2.5 s
            // after) the event pops. The final 5 s overshoots the 1.5 s left, so Ended fires once
            // and Timer stops at 0.
            var game = NewGame(10);
            var popped = new List<IEvent>();
            int ended = 0;
            game.EventPopped += (s, e) => popped.Add(e.Evt);
            game.Ended += (s, e) => ended++;
            game.AddEventToBuffer(new EmergenciesEvent(5));
            game.Update(4);
            game.StartExercise(new Patient(PatientType.Patient, PatientState.Admission));
            game.Update(2);
            Assert.Empty(popped);
            game.StopExercise();
            game.Update(1);
            Assert.Empty(popped);
            game.Update(1.5f);
            Assert.Single(popped);
            Assert.Same(popped[0], game.EventOnHold);
            game.Update(5);
            Assert.Equal(1, ended);
            Assert.Equal(0, game.Timer);
            Assert.Equal(GameState.Ended, game.State);
        }

        [Fact]
        public void A_score_is_credited_once_an_exercise_completes_once_and_a_held_exercise_is_released_when_done()
        {
            var game = NewGame();
            int completions = 0;
            game.ExerciseCompleted += (s, e) => completions++;
            var patient = new Patient(PatientType.Unknown, PatientState.Admission);
            game.StartExercise(patient);
            // Default tries; answering Patient to an Unknown-type patient still completes the
            // exercise.
            var command = new AdmissionCommand(PatientType.Patient);
            command.Execute(game);
            game.CompleteExercise();
            Assert.Equal(1, completions);
            // Completion alone adds nothing; only FlushScoreCommand credits the 30, and flushing
            // the same exercise twice adds it once.
            Assert.Equal(0, game.Score);
            new FlushScoreCommand(command.Exercise).Execute(game);
            new FlushScoreCommand(command.Exercise).Execute(game);
            Assert.Equal(30, game.Score);

            var recovering = new Patient(PatientType.Patient, PatientState.Recovery);
            // A held recovery stays held after an unsolved stop and is released only after it is
            // solved and stopped.
            game.HoldExercise(recovering);
            game.StartExercise(game.ExerciseOnHold);
            game.StopExercise();
            Assert.NotNull(game.ExerciseOnHold);
            game.StartExercise(game.ExerciseOnHold);
            new RecoveryCommand(new[] { Item("suppe") }).Execute(game);
            game.StopExercise();
            Assert.Null(game.ExerciseOnHold);
        }

        [Fact]
        public void A_non_patient_in_surgery_gets_no_exercise_and_leaves_the_history_drawable()
        {
            var game = NewGame();
            game.StartExercise(new Patient(PatientType.Visitor, PatientState.Surgery));
            Assert.Null(game.Exercise);
            // The visitor leaves no exercise in the round's history, so the surgery meta can still
            // be drawn next.
            Assert.Empty(game.Exercises);
            game.StartExercise(new Patient(PatientType.Patient, PatientState.Surgery));
            Assert.Equal("surgery", game.Exercise.Id);
        }

        /// <summary>
        /// Builds a history entry with the meta's id, completed or failed, only to feed the picker.
        /// </summary>
        private static IExercise Picked(IMetaExercise meta, bool completed)
        {
            var exercise = new AdmissionExercise(meta.Id, new Patient(PatientType.Patient, PatientState.Admission), "", null);
            if (completed) exercise.Complete(); else exercise.Fail();
            return exercise;
        }

        /// <summary>
        /// Forty random draws reduced to their set of ids; a one-element set means only that
        /// exercise was drawn in forty tries.
        /// </summary>
        private static HashSet<string> Draws(Model.Meta meta, IList<IExercise> picked)
            => Enumerable.Range(0, 40).Select(_ => meta.GetExercise<MetaAdmission>(picked).Id).ToHashSet();

        [Fact]
        public void Picking_weighs_by_the_round_and_saved_history_and_skips_the_last_picks_while_another_can_be_drawn()
        {
            var a = Exercise<MetaAdmission>("a");
            var b = Exercise<MetaAdmission>("b");
            var c = Exercise<MetaAdmission>("c");
            var onlyFailed = new MetaPickingRules { weightForFailedExInGame = 1 };
            var history = new List<IExercise> { Picked(a, true), Picked(b, false) };
            // Only the failed-in-round weight is set: a completed, b failed and c completed only
            // in saved data, so only b is drawn.
            Assert.Equal(new[] { "b" }, Draws(Meta(new IMetaExercise[] { a, b, c }, false, onlyFailed, new List<string> { "c" }), history));

            var savedOnly = new MetaPickingRules { weightForCompletedExNotIntGame = 1 };
            // Only the saved-completion weight is set, so c, listed as completed, is the only one
            // drawn.
            Assert.Equal(new[] { "c" }, Draws(Meta(new IMetaExercise[] { a, b, c }, false, savedOnly, new List<string> { "c" }), new List<IExercise>()));

            var surgery = Exercise<MetaSurgery>("s");
            var lastPicks = new List<IExercise> { Picked(a, true), new SurgeryExercise("s", null, "", "arm", null) };
            // a was among the last picks and b is available, so only b is drawn. When a is the
            // only admission, it is drawn anyway.
            Assert.Equal(new[] { "b" }, Draws(Meta(new IMetaExercise[] { a, b, surgery }), lastPicks));
            Assert.Equal(new[] { "a" }, Draws(Meta(new IMetaExercise[] { a }), lastPicks));
        }

        [Fact]
        public void The_tutorial_draws_only_tutorial_exercises_and_disabled_ones_are_never_drawn()
        {
            var tutorial = Exercise<MetaAdmission>("tutorial", tutorial: true);
            var normal = Exercise<MetaAdmission>("normal");
            var disabled = Exercise<MetaAdmission>("disabled", enabled: false);
            var exercises = new IMetaExercise[] { tutorial, normal, disabled };
            Assert.Equal(new[] { "tutorial" }, Draws(Meta(exercises, true), new List<IExercise>()));
            // OrderBy makes the set comparable; the disabled exercise never shows up in either
            // draw.
            Assert.Equal(new[] { "normal", "tutorial" }, Draws(Meta(exercises), new List<IExercise>()).OrderBy(x => x));
        }

        [Fact]
        public void Persistence_saves_words_exercises_highscore_and_the_tutorial_through_PlayerPrefs()
        {
            // Starts from empty prefs and clears them again at the end, so other tests see no
            // leftovers.
            PlayerPrefs.DeleteAll();
            var saved = new PersistenceService();
            Assert.True(saved.AddWord("kopf"));
            // A duplicate word is refused and reported as false.
            Assert.False(saved.AddWord("kopf"));
            saved.AddWord("arm");
            saved.AddExercise("admission-patient");
            saved.Save();
            saved.SaveNewScore(120);
            // The lower 80 does not replace the highscore of 120. The score and the tutorial are
            // read back below without another Save call.
            saved.SaveNewScore(80);
            saved.RecordTutorial();

            var loaded = new PersistenceService();
            loaded.Load();
            Assert.Equal(new[] { "kopf", "arm" }, loaded.UnlockedWordsUids);
            Assert.Equal(new[] { "admission-patient" }, loaded.CompletedExercises);
            Assert.Equal(120, loaded.Highscore);
            Assert.True(loaded.IsTutorialDone);
            PlayerPrefs.DeleteAll();
        }
    }
}
