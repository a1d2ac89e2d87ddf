/*
 * Plays the Game scene through the host job by job: starting from the menu, the round and its end
 * screen, moving, and the admission, surgery and recovery exercises. Further tests cover hooks,
 * new words, exercise drawing, characters, cameras, timers and skins. Each test starts its own
 * game, then reads the screen text and the live objects, the static Main.Game and PlayerPrefs. The
 * helpers turn a patient type into the stamp button label. AdmitAPatient keeps admitting arrivals
 * until it has both a patient waiting for a bed and a rejected visitor or impostor on the way out.
 * The last test checks the skin replays and its Attachments helper compares copies taken before
 * and after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using MoreMountains.Feedbacks;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZENTEVO.Meta;
using ZENTEVO.Model;
using static Tests.Play;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The Game scene's jobs, played through the host.</summary>
    public class GameTests
    {
        /// <summary>
        /// Maps a type to the label of its correct stamp button. Any type other than Patient or
        /// Visitor is stamped Imposteur.
        /// </summary>
        private static string Stamp(PatientType type) => type switch
        {
            PatientType.Patient => "Patient",
            PatientType.Visitor => "Visiteur",
            _ => "Imposteur",
        };

        /// <summary>
        /// Always returns a label that differs from Stamp for the same type: an impostor gets
        /// Patient, and the other types get Imposteur.
        /// </summary>
        private static string WrongStamp(PatientType type) => type == PatientType.Impostor ? "Patient" : "Imposteur";

        /// <summary>
        /// Horizontal framing of the player camera, which is 0.35 while an exercise is open and 0.5
        /// otherwise.
        /// </summary>
        private static float ScreenX => Named("PlayerCamera").GetComponent<CinemachineFramingTransposer>().m_ScreenX;

        /// <summary>Admits the patients who arrive, for the rest of the round if need be, until one is a
        /// patient (who then looks for a bed); the first of another type gets two wrong stamps instead
        /// and is given back as the one leaving.</summary>
        private static (Patient waiting, PatientBrain leaving) AdmitAPatient(Host.Host host)
        {
            Patient waiting = null;
            PatientBrain leaving = null;
            // Loops until both roles are filled, talking to one arrival per pass.
            while (waiting == null || leaving is null)
            {
                // Fails the test rather than running into the round's end while waiting for
                // arrivals.
                Assert.True(Main.Game.Timer > 20f, "no patient came to be admitted");
                var arrived = Patients(PatientState.Admission).FirstOrDefault();
                var exercise = arrived != null ? host.TalkTo(arrived) as AdmissionExercise : null;
                // With nobody in admission, or when the talk opened some other exercise, the
                // helper cancels and waits a second before retrying.
                if (exercise == null) { host.Do("press Cancel", "wait 1"); continue; }
                if (leaving is null && exercise.Patient.Type != PatientType.Patient)
                {
                    // The rejected arrival must still stand in the entrance area, with x between 0
                    // and 6.
                    Assert.InRange(arrived.transform.position.x, 0f, 6f);
                    leaving = arrived;
                    // Two wrong stamps fail the admission, which sends this arrival out of the
                    // hospital.
                    host.Do("click " + WrongStamp(exercise.Patient.Type), "wait 2.1", "click " + WrongStamp(exercise.Patient.Type), "wait 2.1");
                    continue;
                }
                // Correct stamps for later visitors or impostors just clear them from the queue.
                host.Do("click " + Stamp(exercise.Patient.Type), "wait 2.1");
                if (exercise.Patient.Type == PatientType.Patient) waiting = exercise.Patient;
            }
            return (waiting, leaving);
        }

        [Fact]
        public void Play_saves_the_player_and_activates_the_game_with_the_tutorial_until_it_was_played()
        {
            var host = Start(("skin", "1:f:7"));
            // The scene change waits a frame: the same frame still shows Menu, and 0.1 s later
            // Game is active.
            host.Do("type Nickname Bob", "click Jouer");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            host.Do("wait 0.1");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.True(Main.Game.IsTutorial);
            Assert.Equal("Bob", PlayerPrefs.GetString("nickname"));
            Assert.Equal("1:f:7", PlayerPrefs.GetString("skin"));

            // With the tutorial already played, the Tutoriel button still replays it, whereas
            // StartGame gives a normal round.
            Start(("tutorial", "y")).Do("click Tutoriel", "wait 0.1");
            Assert.True(Main.Game.IsTutorial);
            StartGame();
            Assert.False(Main.Game.IsTutorial);
        }

        [Fact]
        public void Press_Dress_dresses_the_player_anew()
        {
            var host = StartGame(("skin", "1:m:42"));
            var skin = Find<PlayerController>().GetComponent<CharacterSkin>();
            Assert.Equal("1:m:42", skin.ToString());
            host.Do("press Dress");
            // Dressing replaces the skin uid but keeps the player body attachment.
            Assert.NotEqual("1:m:42", skin.ToString());
            Assert.Equal("rig/player-body", skin.GetComponentInChildren<SkeletonAnimation>().Skeleton.Attachments["body"]);
        }

        [Fact]
        public void A_round_spawns_patients_counts_down_and_ends_on_the_end_screen()
        {
            var host = StartGame();
            Assert.Contains("Timer: 03:00", host.Screen());
            // The round starts at 3:00 with five characters, and a sixth arrives within the first
            // 31 s.
            Assert.Equal(5, Object.FindObjectsOfType<PatientBrain>().Length);
            Assert.Contains("Timer: 02:59", host.Do("wait 1"));
            host.Do("wait 30");
            Assert.Equal(6, Object.FindObjectsOfType<PatientBrain>().Length);
            var exercise = (AdmissionExercise)host.TalkTo(Patients(PatientState.Admission)[0]);
            // A correct stamp on the first try adds 30 to the score.
            Assert.Contains("Score: 30", host.Do("click " + Stamp(exercise.Patient.Type), "wait 2.1"));

            // Waits out the remaining timer plus 0.1 s. The invariant format keeps a dot as the
            // decimal separator whatever the culture.
            var end = host.Do(FormattableString.Invariant($"wait {Main.Game.Timer + 0.1f}"));
            Assert.Contains("Timer: 00:00", end);
            Assert.Contains("NewHighscore: Nouveau record !", end);
            // The end screen shows the previous best of 0, while the new best of 30 is saved and
            // later shown on the menu.
            Assert.Contains("Highscore: 0", end);
            Assert.Contains("NewWords: 1", end);
            Assert.Contains("Recovered: 0", end);
            Assert.Contains("Gone: 0", end);
            Assert.Contains("EndJingle", end);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(30, PlayerPrefs.GetInt("highscore"));

            var menu = host.Do("click Retour au menu");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.Contains("Highscore: 30", menu);
            // Exactly one "New" marker line appears on the menu after the round.
            Assert.Single(Lines(menu, "New: Nouveau !"));
        }

        [Fact]
        public void The_player_moves_turns_focuses_the_nearest_and_loses_the_interaction_out_of_reach()
        {
            var host = StartGame();
            host.Do("wait 4", "move -1 0", "wait 0.2", "move 0 0");
            Assert.True(PlayerAt.x < 2f);
            // Moving left flips the player's x scale to -1.
            Assert.Equal(-1f, Find<PlayerController>().transform.localScale.x);

            host.WalkTo(() => new Vector2(3, -3));
            host.Do("wait 1.1");
            var patient = Patients(PatientState.Admission)[0];
            host.WalkUpTo(patient);
            var screen = host.Do("wait 0.04");
            // Standing next to a patient shows its indicator and plays the focus sound within one
            // short frame.
            Assert.Contains(patient.name + "/Indicator", screen);
            Assert.Contains("FocusSound(Clone)", screen);
            host.Do("press Interact");
            Assert.NotNull(Main.Game.Exercise);
            Assert.NotNull(Named("Admission"));

            var away = PlayerAt + new Vector2(0, -3);
            // Walking 3 units away closes the exercise and clears the interaction on the patient.
            host.WalkTo(() => away);
            Assert.Null(Main.Game.Exercise);
            Assert.Null(Named("Admission"));
            Assert.False(patient.GetComponent<Interactable>().IsInteracting);
        }

        [Fact]
        public void Admission_stamps_score_by_tries_send_the_patient_on_and_fail_on_a_second_wrong_answer()
        {
            var host = StartGame();
            host.Do("wait 4");
            var first = (AdmissionExercise)host.TalkTo(Patients(PatientState.Admission)[0]);
            var screen = host.Screen();
            Assert.Contains("Firstname: " + first.Patient.Firstname, screen);
            Assert.Contains("SocialSecurityNumber: " + first.Patient.SocialSecurityNumber, screen);
            Assert.Contains("DialogueText: " + first.Text, screen);
            // The player camera shifts to 0.35 while the admission view is open.
            Assert.Equal(0.35f, ScreenX);
            screen = host.Do("click " + Stamp(first.Patient.Type), "wait 0.2");
            Assert.Equal("Sprites/Stamps/" + first.Patient.Type.ToString().ToLower(), Named("Stamp").GetComponent<Image>().sprite.name);
            Assert.Contains("Verdict: Correct !", screen);
            screen = host.Do("wait 0.1");
            Assert.Contains("Score: 30", screen);
            var brain = Object.FindObjectsOfType<PatientBrain>().First(p => p.PatientModel == first.Patient);
            Assert.Contains(brain.name + "/Score @", screen);
            Assert.True(brain.GetComponent<Animator>().GetBool("Happy"));
            host.Do("wait 1.8");
            Assert.Null(Named("Admission"));
            // After a correct stamp the patient moves on to step 2 and the view closes within 2 s.
            Assert.Equal(2, first.Patient.Step);

            var second = (AdmissionExercise)host.TalkTo(Patients(PatientState.Admission)[0]);
            host.Do("press Cancel");
            Assert.Null(Main.Game.Exercise);
            // Cancel only holds the exercise, and talking to the same patient again resumes that
            // same instance.
            Assert.Same(second, host.TalkTo(Object.FindObjectsOfType<PatientBrain>().First(p => p.PatientModel == second.Patient)));
            Assert.Contains("Verdict: Faux !", host.Do("click " + WrongStamp(second.Patient.Type), "wait 2.1"));
            Assert.NotNull(Named("Admission"));
            int hidden = 0;
            EventHandler<bool> onVisibility = (s, visible) => hidden += visible ? 0 : 1;
            UIAbstractExerciseView.VisibilityChanged += onVisibility;
            // A correct stamp after one wrong one raises the score from 30 to 45, so it adds 15.
            // The counter checks that the view hides only once over the stamp and the Cancel.
            Assert.Contains("Score: 45", host.Do("click " + Stamp(second.Patient.Type), "wait 0.3", "press Cancel"));
            UIAbstractExerciseView.VisibilityChanged -= onVisibility;
            Assert.Equal(1, hidden);
            Assert.Null(Named("Admission"));

            host.Do("wait 25");
            var third = (AdmissionExercise)host.TalkTo(Patients(PatientState.Admission)[0]);
            // A second wrong stamp fails the admission, closes the view and sets the patient's
            // step to Patient.LeaveStep.
            host.Do("click " + WrongStamp(third.Patient.Type), "wait 2.1", "click " + WrongStamp(third.Patient.Type), "wait 2.1");
            Assert.True(third.IsFailed);
            Assert.Null(Named("Admission"));
            Assert.Equal(Patient.LeaveStep, third.Patient.Step);
        }

        [Fact]
        public void Surgery_picks_a_body_part_and_a_surgeon_wheels_the_bed_to_the_theatre_and_back()
        {
            var host = StartGame();
            host.Do("wait 5");
            var patient = Object.FindObjectsOfType<PatientBrain>().First(p => p.PatientModel.Step == 2 && p.PatientModel.State == PatientState.Surgery);
            var bed = Object.FindObjectsOfType<Bed>().First(b => b.Patient == patient);
            var home = bed.transform.position;
            var exercise = (SurgeryExercise)host.TalkTo(patient);
            var screen = host.Screen();
            // The body parts come in two layers: Bras on the first and Cœur on the second,
            // switched by Changer de couche.
            Assert.Contains("] Bras", screen);
            Assert.DoesNotContain("] Cœur", screen);
            screen = host.Do("click Changer de couche");
            Assert.Contains("] Cœur", screen);
            Assert.DoesNotContain("] Bras", screen);
            // Maps the exercise's answer id to its French button label, switching layers back if
            // that label is not on screen.
            var part = new Dictionary<string, string> { ["kopf"] = "Tête", ["arm"] = "Bras", ["bein"] = "Jambe", ["herz"] = "Cœur", ["magen"] = "Estomac" }[exercise.AnswerId];
            if (!host.Screen().Contains("] " + part)) host.Do("click Changer de couche");
            Assert.Contains("Verdict: Correct !", host.Do("click " + part, "click Valider", "wait 0.1"));
            // Recovery is measured from the moment of the correct answer, using the configured
            // recovery time.
            var wakesAt = Time.time + global::Game.GetConfig().recoveryTime;
            Assert.Contains("Score: 45", host.Do("wait 2"));
            Assert.Null(Named("Surgery"));

            bool moved = false, theatre = false;
            // Polls for up to 30 s until the bed has moved, stopped and returned exactly to its
            // starting position.
            for (int i = 0; i < 60 && !(moved && !bed.IsMoving && bed.transform.position == home); i++)
            {
                var frame = host.Do("wait 0.5");
                moved |= bed.IsMoving;
                theatre |= frame.Contains("TheatreSound");
            }
            Assert.True(moved && theatre);
            Assert.Equal(home, bed.transform.position);
            Assert.True(patient.GetComponent<Animator>().GetBool("Sleeping"));
            Assert.Equal(PatientState.Transition, patient.PatientModel.State);
            // Waits exactly until the recovery time has run out, at which point the patient must
            // be awake and in Recovery.
            host.Do(FormattableString.Invariant($"wait {wakesAt - Time.time}"));
            Assert.Equal(PatientState.Recovery, patient.PatientModel.State);
            Assert.False(patient.GetComponent<Animator>().GetBool("Sleeping"));
        }

        [Fact]
        public void Recovery_takes_the_wish_to_the_chef_who_serves_the_chosen_plate_at_the_bed()
        {
            var host = StartGame();
            var chef = Find<ChefBrain>();
            host.TalkTo(chef);
            // The chef refuses while no patient's wish is on hold.
            Assert.Contains("DialogueText: Demande d'abord à un patient", host.Screen());
            host.Do("wait 25.5");
            var patient = Patients(PatientState.Recovery).Single();
            host.TalkTo(patient);
            // Talking to a recovery patient puts the wish on hold instead of making it the current
            // exercise. The chef then returns the same instance.
            var wish = (RecoveryExercise)Main.Game.ExerciseOnHold;
            Assert.Contains("DialogueText: " + wish.Text, host.Screen());
            Assert.NotNull(Named("RecoveryCard"));

            Assert.Same(wish, host.TalkTo(chef));
            // The shelf holds one child per food option.
            Assert.Equal(wish.Options.Length, Named("Shelf").transform.childCount);
            // Serving an empty plate gives no verdict.
            Assert.DoesNotContain("Verdict", host.Do("click Servir", "wait 0.1"));
            var required = Resources.LoadAll<MetaRecovery>("Meta/Recovery").First(m => m.Id == wish.Id).GetRequiredItems();
            // The correct plate holds every option that the matching meta entry requires.
            var chosen = wish.Options.Where(o => o.IsIn(required)).Select(o => o.Id).ToList();
            var plate = Find<UIFoodPlate>();
            host.Do("click " + chosen[0]);
            Assert.Equal(new[] { chosen[0] }, plate.Selection.Select(f => f.Id));
            // Clicking the same item again takes it back off the plate.
            host.Do("click " + chosen[0]);
            Assert.Empty(plate.Selection);
            foreach (var id in chosen) host.Do("click " + id);
            Assert.Contains("Verdict: Correct !", host.Do("click Servir", "wait 0.1"));
            Assert.NotNull(Named("ChefPlate"));

            // The score only rises once the plate reaches the bed: 60 within 20 s. The patient
            // leaves 3.5 s later.
            for (int i = 0; i < 40 && Main.Game.Score == 0; i++) host.Do("wait 0.5");
            Assert.Equal(60, Main.Game.Score);
            Assert.Null(Named("ChefPlate"));
            host.Do("wait 3.5");
            Assert.Equal(Patient.LeaveStep, patient.PatientModel.Step);
        }

        [Fact]
        public void Command_and_event_hooks_forward_until_their_owner_is_destroyed()
        {
            var host = StartGame();
            var said = new List<string>();
            foreach (var owner in new MonoBehaviour[] { Find<ChefHook>(), Find<SurgeonsHook>() })
            {
                var name = owner.name;
                // Each owner hooks both a command and an event. The SurgeonsHook owner is
                // destroyed before anything fires, so only ChefHook entries may appear.
                new HookCommand<ExitExerciseCommand>(owner, c => said.Add(name));
                new HookEvent<EmergenciesEvent>(owner, e => said.Add(name + " event"));
            }
            Object.Destroy(Find<SurgeonsHook>());
            Main.Game.AddEventToBuffer(new EmergenciesEvent(0));
            host.Do("wait 3", "press Cancel");
            // One emergencies event and four exit-exercise commands reach the remaining owner over
            // the wait and the Cancel.
            Assert.Equal(new[] { "ChefHook event", "ChefHook", "ChefHook", "ChefHook", "ChefHook" }, said);
        }

        [Fact]
        public void A_new_word_is_saved_and_announced_at_least_five_seconds_apart()
        {
            var host = StartGame();
            host.Do("wait 4");
            var first = (AdmissionExercise)host.TalkTo(Patients(PatientState.Admission)[0]);
            host.Do("click " + Stamp(first.Patient.Type), "wait 2.1");
            Assert.Contains("NewWord: " + first.Word.Text, host.Screen());
            var second = (AdmissionExercise)host.TalkTo(Patients(PatientState.Admission)[0]);
            // The second word is saved at once, but the screen still shows the first announcement
            // until 5 s have passed.
            Assert.Contains("NewWord: " + first.Word.Text, host.Do("click " + Stamp(second.Patient.Type), "wait 0.1"));
            // Words are stored in learning order, joined by ';'.
            Assert.Equal(new[] { first.Word.Id, second.Word.Id }, PlayerPrefs.GetString("words").Split(';'));
            Assert.Contains("NewWord: " + second.Word.Text, host.Do("wait 5"));
            Assert.Equal(2, ZENTEVO.Model.Game.NewWords.Count);
        }

        [Fact]
        public void An_exercise_just_picked_is_not_drawn_again_and_a_disabled_one_never()
        {
            var host = StartGame();
            // Waits until two patients are in admission, so that two exercises are drawn one after
            // the other.
            host.Until(() => Patients(PatientState.Admission).Length == 2);
            var admission = Patients(PatientState.Admission);
            var first = host.TalkTo(admission[0]);
            host.Do("press Cancel");
            var other = admission.First(p => p.PatientModel != first.Patient);
            var second = host.TalkTo(other);
            Assert.NotEqual(first.Id, second.Id);
            Assert.DoesNotContain("admission-disabled", new[] { first.Id, second.Id });
            // Exercises records the drawn exercises in the order they were picked.
            Assert.Equal(new[] { first, second }, Main.Game.Exercises);
        }

        [Fact]
        public void Characters_wander_look_for_beds_and_leave_while_doors_open_and_the_nurse_talks()
        {
            var host = StartGame();
            var screen = host.Screen();
            // Bed labels print their world position with two decimals, and a bed held for an
            // arriving patient reads "reserved".
            Assert.Contains("Bed 1/Label @ (11.00, 4.50, 0.00): reserved", screen);
            var chef = Find<ChefBrain>().Controller;
            Vector2 kitchen = chef.transform.position;
            bool back = false;
            // Then chains the chef's second move after the first arrives, and the flag is set only
            // on the return to the kitchen.
            chef.GoTo(kitchen + Vector2.right).Then(() => chef.GoTo(kitchen).Then(() => back = true));
            host.Until(() => back);
            host.WalkTo(() => new Vector2(3f, 5.8f));
            // Stepping near the door plays DoorOpen and slides the left panel below x 2. Walking
            // off plays DoorClose.
            Assert.Contains("DoorOpen", host.Do("wait 0.5"));
            Assert.True(Named("Left").transform.position.x < 2f);
            host.WalkTo(() => new Vector2(3f, 2f));
            Assert.Contains("DoorClose", host.Screen());
            var doctor = Find<DoctorBrain>();
            var start = doctor.transform.position;
            host.Do("wait 5");
            // After 5 s no bed label reads "free".
            Assert.DoesNotContain(": free", host.Screen());
            host.Until(() => doctor.transform.position != start);
            var beds = Object.FindObjectsOfType<Bed>().Where(b => b.Patient != null).ToList();
            Assert.All(beds, b => Assert.Contains($"{b.name}/Label @ {b.transform.position}: {b.Patient.PatientModel.Fullname}", host.Screen()));

            host.TalkTo(Named("Nurse").transform);
            // The nurse's bubble types its line out over time and clears within 3 s.
            Assert.Contains("BubbleText: Gu", host.Do("wait 0.1"));
            Assert.Contains("BubbleText: Guten Tag, Herr Doktor!", host.Do("wait 1.5"));
            Assert.DoesNotContain("BubbleText", host.Do("wait 3"));

            var (waiting, leaving) = AdmitAPatient(host);
            // Waits up to 15 s for the admitted patient to reach Surgery. Talking to them then
            // gives the no-free-bed line instead of an exercise.
            for (int i = 0; i < 30 && waiting.State != PatientState.Surgery; i++) host.Do("wait 0.5");
            Assert.Equal(PatientState.Surgery, waiting.State);
            host.TalkTo(Object.FindObjectsOfType<PatientBrain>().First(p => p.PatientModel == waiting));
            Assert.Contains("DialogueText: J'attends qu'un lit se libère", host.Screen());
            // The rejected arrival is eventually destroyed.
            host.Until(() => !leaving);
        }

        [Fact]
        public void Score_feedback_camera_framing_intro_camera_and_end_warning()
        {
            var host = StartGame();
            Assert.Contains("camera: IntroCamera", host.Screen());
            // The round opens on the intro camera and hands over to the player camera, at size 6,
            // within 3.1 s.
            Assert.Contains("camera: PlayerCamera (size 6.00)", host.Do("wait 3.1"));
            var exercise = (AdmissionExercise)host.TalkTo(Patients(PatientState.Admission)[0]);
            Assert.Equal(0.35f, ScreenX);
            // An open exercise zooms the camera in to size 4 and frames the player at 0.35.
            Assert.Contains("(size 4.0", host.Do("wait 2"));
            host.Do("click " + Stamp(exercise.Patient.Type), "wait 0.3");
            Assert.True(Named("ScoreIncrease").GetComponent<MMFeedbacks>().IsPlaying);
            // Six seconds after the stamp, the framing is back to size 6 and 0.5.
            Assert.Contains("(size 6.00)", host.Do("wait 6"));
            Assert.Equal(0.5f, ScreenX);

            int warnings = 0;
            Named("EndWarningFeedbacks").GetComponent<MMFeedbacks>().Events.AddListener(() => warnings++);
            // Stops 10.5 s before the end with no warning shown. The warning appears within the
            // next second, and its feedback plays at least five times over the following 5 s.
            Assert.DoesNotContain("EndWarning:", host.Do(FormattableString.Invariant($"wait {Main.Game.Timer - 10.5f}")));
            Assert.Contains("EndWarning: Plus que", host.Do("wait 1"));
            host.Do("wait 5");
            Assert.True(warnings >= 5);
        }

        [Fact]
        public void Timers_pause_resume_remove_and_cycle_as_TimerUtil_says()
        {
            var host = StartGame();
            var said = new List<string>();
            var delay = TimerUtil.CreateDelay(1f, () => said.Add("delay"));
            host.Do("wait 0.5");
            delay.Pause();
            host.Do("wait 1");
            Assert.Empty(said);
            delay.Resume();
            // The delay counted 0.5 s, paused for 1 s, then needed only 0.5 s more, so it fires
            // within the 0.6 s wait.
            host.Do("wait 0.6");
            Assert.Equal(new[] { "delay" }, said);

            // RemoveDelay runs the callback at once by default, and with false it drops it
            // silently.
            TimerUtil.RemoveDelay(TimerUtil.CreateDelay(5f, () => said.Add("removed")));
            TimerUtil.RemoveDelay(TimerUtil.CreateDelay(5f, () => said.Add("silent")), false);
            TimerUtil.InLateUpdate(() => said.Add("late"));
            TimerUtil.CreateCycle(0.5f, 2, () => said.Add("start"), (t, f) => { }, n => said.Add("loop " + n), () => said.Add("end"));
            host.Do("wait 6");
            // The order shows that the cycle's start callback runs as soon as it is created,
            // before the late-update callback. The loop callback is logged only with 2.
            Assert.Equal(new[] { "delay", "removed", "start", "late", "loop 2", "end" }, said);
        }

        [Fact]
        public void Skins_replay_from_their_uid_dress_each_preset_and_only_warn_on_a_malformed_uid()
        {
            StartGame();
            var skin = Find<PlayerController>().GetComponent<CharacterSkin>();
            skin.SetSkin("1:f:99");
            var player = Attachments(skin);
            // The same uid always dresses the same attachments, so it can be replayed.
            skin.SetSkin("1:f:99");
            Assert.Equal(player, Attachments(skin));
            Assert.Equal("rig/player-badge", player["badge"]);
            skin.SetSkin("2:m:5");
            // Preset 2 is dressed as a surgeon, and the doctor and chef carry their own presets.
            Assert.Equal(("rig/surgeon-mask", "rig/surgeon-hat"), (Attachments(skin)["mask"], Attachments(skin)["hair"]));
            Assert.Equal("rig/doctor-body", Attachments(Find<DoctorBrain>().GetComponent<CharacterSkin>())["body"]);
            var chef = Attachments(Find<ChefBrain>().GetComponent<CharacterSkin>());
            Assert.Equal(("rig/top-cook", "rig/hair-cook"), (chef["body"], chef["hair"]));

            var error = new System.IO.StringWriter();
            var stderr = Console.Error;
            // Console.Error is swapped for a writer to capture the warning, and the finally block
            // restores it even if SetSkin throws.
            Console.SetError(error);
            try { skin.SetSkin("not a uid"); }
            finally { Console.SetError(stderr); }
            Assert.Contains("Malformed skin uid: not a uid", error.ToString());
            // A malformed uid only warns: the previous skin and its animator controller stay in
            // place.
            Assert.Equal("2:m:5", skin.ToString());
            Assert.Same(skin.SkinColor.controller, skin.GetComponent<Animator>().runtimeAnimatorController);
        }

        /// <summary>
        /// Copies the attachments so a snapshot stays unchanged by later SetSkin calls.
        /// </summary>
        private static Dictionary<string, string> Attachments(CharacterSkin skin)
            => new Dictionary<string, string>(skin.GetComponentInChildren<SkeletonAnimation>().Skeleton.Attachments);
    }
}
