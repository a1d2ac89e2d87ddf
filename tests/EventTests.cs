/*
 * Each test begins a game through the host and drives it with command strings such as "wait",
 * "click", "press" and "move". It then checks the returned screen text together with live objects,
 * the static Main.Game, Time.timeScale and PlayerPrefs. Start begins on the menu, while StartGame
 * goes straight to a round without the tutorial. The Emergency helper brings a round to the point
 * where an emergencies exercise is open, and two tests build on it. Game time only advances
 * through host waits, so every delay in these tests is a number of seconds passed to "wait".
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZENTEVO.Model;
using static Tests.Play;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Emergencies, the tutorial and the small feedbacks, played through the host.</summary>
    public class EventTests
    {
        /// <summary>
        /// Waits until 90.5 s into the round, when exactly one emergency patient must exist, and
        /// finds that patient's bed. It checks the emergency camera, the siren and the letterbox,
        /// then walks up to the patient and presses Interact. That first press opens no exercise,
        /// and the player camera returns within 4 s. Only a second press opens the emergencies
        /// exercise, which is returned with the patient and the bed.
        /// </summary>
        private static (PatientBrain patient, Bed bed, EmergenciesExercise exercise) Emergency(Host.Host host)
        {
            host.Do("wait 90.5");
            var patient = Patients(PatientState.Emergencies).Single();
            var bed = Object.FindObjectsOfType<Bed>().First(b => b.Patient == patient);
            var screen = host.Screen();
            Assert.Contains("camera: EmergencyCamera", screen);
            Assert.Contains("Siren", screen);
            Assert.True(Named("LetterBox").GetComponent<Animator>().GetBool("Visible"));
            host.WalkUpTo(patient);
            host.Do("press Interact");
            Assert.Null(Main.Game.Exercise);
            Assert.Contains("camera: PlayerCamera", host.Do("wait 4"));
            Assert.False(Named("LetterBox").GetComponent<Animator>().GetBool("Visible"));
            host.Do("press Interact");
            return (patient, bed, (EmergenciesExercise)Main.Game.Exercise);
        }

        [Fact]
        public void An_emergency_arrives_on_time_and_its_questions_are_answered_one_by_one()
        {
            var host = StartGame();
            var (_, bed, exercise) = Emergency(host);
            var question = exercise.CurrentQuestion;
            var screen = host.Screen();
            Assert.Contains("DialogueText: " + exercise.Text, screen);
            // Each option is an array whose first entry is the label shown after a "] " marker and
            // clicked. For a correct option, the second entry is the reply shown as dialogue.
            Assert.All(question.AllOptions, o => Assert.Contains("] " + o[0], screen));
            // A correct click moves CurrentQuestion on at once, so the same screen already shows
            // the next question's correct label.
            screen = host.Do("click " + question.Correct[0]);
            var next = exercise.CurrentQuestion;
            Assert.Contains("DialogueText: " + question.Correct[1], screen);
            Assert.Contains("] " + next.Correct[0], screen);
            screen = host.Do("click " + next.Correct[0], "wait 0.6");
            Assert.Contains("DialogueText: " + next.Correct[1], screen);
            // Two correct answers take the score from 0 to 250.
            Assert.Contains("Score: 250", screen);
            host.Do("wait 2.5");
            Assert.NotNull(Named("Surgeon(Clone)"));
            // Polls for up to 40 s. The bed converts to false once Unity has destroyed it, which
            // ends the loop.
            for (int i = 0; i < 40 && bed; i++) host.Do("wait 1");
            Assert.False(bed);
            Assert.Null(Named("Surgeon(Clone)"));
        }

        [Fact]
        public void A_wrong_answer_or_walking_away_fails_the_emergency_and_removes_the_bed()
        {
            var host = StartGame();
            var (_, bed, exercise) = Emergency(host);
            // Clicks the first label that differs from the correct one. A single wrong answer is
            // enough to fail the emergency.
            host.Do("click " + exercise.CurrentQuestion.AllOptions.First(o => o[0] != exercise.CurrentQuestion.Correct[0])[0]);
            Assert.True(exercise.IsFailed);
            host.Do("wait 2.6");
            Assert.False(bed);

            // Uses a fresh game for the second case, where walking away after a correct first
            // answer also fails the exercise.
            host = StartGame();
            (_, bed, exercise) = Emergency(host);
            host.Do("click " + exercise.CurrentQuestion.Correct[0]);
            // The target is computed once, so the lambda keeps returning a fixed point rather than
            // one that moves with the player.
            var away = PlayerAt + new Vector2(4, -3);
            host.WalkTo(() => away);
            Assert.True(exercise.IsFailed);
            host.Do("wait 2.6");
            Assert.False(bed);
        }

        [Fact]
        public void The_tutorial_walks_through_admission_surgery_and_recovery_then_ends()
        {
            var host = Start();
            // With no "tutorial" preference saved, Jouer opens the tutorial. The game stays paused
            // at timeScale 0 until Commencer is clicked.
            var screen = host.Do("click Jouer", "wait 1");
            Assert.True(Main.Game.IsTutorial);
            Assert.Contains("TutorialWelcome", screen);
            Assert.DoesNotContain("Timer:", screen);
            Assert.Equal(0f, Time.timeScale);
            var objective = (RectTransform)Named("Objective").transform;
            screen = host.Do("click Commencer", "wait 1.5");
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("Target: Empfange", screen);
            // While nothing is open, the objective panel sits between -15 and 100. Once the
            // admission exercise is up, it moves above 150.
            Assert.InRange(objective.anchoredPosition.y, -15f, 100f);

            var patient = Object.FindObjectOfType<PatientBrain>();
            host.Until(() => patient.PatientModel.State == PatientState.Admission);
            var admission = host.TalkTo(patient);
            Assert.Equal("admission-tutorial", admission.Id);
            host.Do("wait 1");
            Assert.True(objective.anchoredPosition.y > 150f);
            // Three wrong stamps still leave the tutorial admission open, unlike a round's
            // admission, which fails on the second wrong stamp.
            host.Do("click Imposteur", "wait 2.1", "click Visiteur", "wait 2.1", "click Imposteur", "wait 2.1");
            Assert.False(admission.IsDone);
            Assert.Contains("Target: Operiere", host.Do("click Patient", "wait 2.1"));
            Assert.Equal(600f, Main.Game.Timer);

            host.Until(() => patient.PatientModel.State == PatientState.Surgery);
            Assert.Equal("surgery-tutorial", host.TalkTo(patient).Id);
            Assert.Contains("Target: Frag den Patienten", host.Do("click Changer de couche", "click Estomac", "click Valider", "wait 2.1"));

            host.Until(() => patient.PatientModel.State == PatientState.Recovery);
            // The patient must be talked to first so the wish is on hold before the chef is asked.
            host.TalkTo(patient);
            Assert.Equal("recovery-tutorial", host.TalkTo(Find<ChefBrain>()).Id);
            Assert.Contains("Target: Bravo!", host.Do("click brot", "click wasser", "click Servir", "wait 2.1"));
            host.Until(() => Named("TutorialEnd") != null);
            // Terminer stores "y" under "tutorial". Later starts use that value to skip the
            // tutorial.
            screen = host.Do("click Terminer");
            Assert.Contains("Recovered: 1", screen);
            Assert.Equal("y", PlayerPrefs.GetString("tutorial"));
        }

        [Fact]
        public void Hover_pulse_scale_keeping_tints_food_scale_click_sounds_and_own_materials()
        {
            var host = Start();
            var play = Named("Play").GetComponent<UIScale>();
            play.OnPointerEnter(null);
            // Hovering grows the button to 1.1 over 0.3 s, and leaving shrinks it back to 1.
            host.Do("wait 0.3");
            Assert.Equal(1.1f, play.transform.localScale.x, 2);
            play.OnPointerExit(null);
            host.Do("wait 0.3");
            Assert.Equal(1f, play.transform.localScale.x, 2);
            Assert.Contains("ButtonSound", host.Do("click Homme"));

            host.Do("click Jouer", "wait 1");
            var pulse = Named("StartTutorial").transform;
            var before = pulse.localScale.x;
            // The start button keeps pulsing while timeScale is 0, so its animation does not
            // depend on scaled time.
            host.Do("wait 0.25");
            Assert.NotEqual(before, pulse.localScale.x);
            Assert.Equal(0f, Time.timeScale);

            host = StartGame();
            var chef = Find<ChefBrain>().transform;
            // Flipping the chef to -1 on x and y must not flip the ForceGlobalScale child, whose
            // world scale is back to one a frame later.
            chef.localScale = new Vector3(-1, -1, 1);
            host.Do("wait 0.02");
            Assert.Equal(Vector3.one, chef.GetComponentInChildren<ForceGlobalScale>().transform.lossyScale);
            chef.localScale = Vector3.one;
            var plants = Host.Host.Objects().Where(g => g.name == "Plant").Select(g => g.GetComponent<Renderer>()).ToList();
            // Each plant gets its own material instance, and its wind x position is set to that
            // plant's world x.
            Assert.NotSame(plants[0].sharedMaterial, plants[1].sharedMaterial);
            Assert.Equal(plants[1].transform.position.x, plants[1].sharedMaterial.GetFloat("_WindXPosition"));
            Assert.Equal("Glow(Clone)", Find<UIScore>().GetComponent<Graphic>().material.name);

            host.Do("wait 5");
            // Picks the patient that already waits for surgery at step 2 five seconds into the
            // round.
            host.TalkTo(Object.FindObjectsOfType<PatientBrain>().First(p => p.PatientModel.Step == 2 && p.PatientModel.State == PatientState.Surgery));
            var arm = Named("Bras").GetComponent<Image>();
            // The arm's alpha goes from 0 when unselected to 0.8 when selected, back to 0 when
            // another part is picked, and to 1 on hover.
            Assert.Equal(0f, arm.color.a);
            host.Do("click Bras");
            Assert.Equal(0.8f, arm.color.a);
            host.Do("click Jambe");
            Assert.Equal(0f, arm.color.a);
            arm.GetComponent<UIBodyPart>().OnPointerEnter(null);
            Assert.Equal(1f, arm.color.a);
            host.Do("press Cancel");

            host.Do("wait 20");
            host.TalkTo(Patients(PatientState.Recovery).Single());
            host.TalkTo(Find<ChefBrain>());
            var food = Named("Food").GetComponent<UIFoodItem>();
            food.OnPointerEnter(null);
            host.Do("wait 0.5");
            // Hovering a food item grows it to 1.15 after 0.5 s, and pressing it shrinks it to
            // 0.75.
            Assert.Equal(1.15f, food.transform.localScale.x, 2);
            food.OnPointerDown(null);
            host.Do("wait 0.5");
            Assert.Equal(0.75f, food.transform.localScale.x, 2);

            // Waits up to 30 s for a walking character to face left (parent x scale below 0).
            // Every ForceGlobalScale must still keep a world x scale of 1.
            for (int i = 0; i < 60 && !Object.FindObjectsOfType<ForceGlobalScale>().Any(f => f.transform.parent.localScale.x < 0); i++) host.Do("wait 0.5");
            Assert.All(Object.FindObjectsOfType<ForceGlobalScale>(), f => Assert.Equal(1f, f.transform.lossyScale.x));
        }
    }
}
