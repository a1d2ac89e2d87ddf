using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZENTEVO.Model;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Starts the host afresh on the given saved data and types commands at it.</summary>
    public static class Play
    {
        public static Host.Host Start(params (string key, object value)[] saved)
        {
            PlayerPrefs.DeleteAll();
            foreach (var (key, value) in saved)
            {
                if (value is int i) PlayerPrefs.SetInt(key, i);
                else PlayerPrefs.SetString(key, (string)value);
            }
            var host = new Host.Host();
            host.Start();
            return host;
        }

        /// <summary>Runs the commands, checking that each is taken and that no script throws.</summary>
        public static string Do(this Host.Host host, params string[] commands)
        {
            int errors = Engine.Errors;
            foreach (var command in commands) Assert.Equal("", host.Execute(command));
            Assert.Equal(errors, Engine.Errors);
            return host.Screen();
        }

        /// <summary>Starts the menu with the tutorial already played and clicks Play.</summary>
        public static Host.Host StartGame(params (string key, object value)[] saved)
        {
            var host = Start(saved.Append(("tutorial", "y")).ToArray());
            host.Do("click Jouer", "wait 0.1");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            return host;
        }

        public static Vector2 PlayerAt => Find<PlayerController>().transform.position;

        /// <summary>Walks the player straight at the target, as a player steering by the screen would.</summary>
        public static void WalkTo(this Host.Host host, Func<Vector2> target, float within = 0.5f)
        {
            for (int i = 0; i < 5 && Vector2.Distance(PlayerAt, target()) > within; i++)
            {
                var delta = target() - PlayerAt;
                var direction = delta * (1 / delta.magnitude);
                host.Do(FormattableString.Invariant($"move {direction.x} {direction.y}"),
                    FormattableString.Invariant($"wait {delta.magnitude / 6f - Host.Host.FrameStep}"), "move 0 0");
            }
        }

        /// <summary>Walks up to the character until it has the player's focus: one that walked off, or
        /// that another stands nearer to, is walked to again, closer.</summary>
        public static void WalkUpTo(this Host.Host host, Component character)
        {
            var interactor = Find<PlayerController>().GetComponent<Interactor>();
            var interactable = character.GetComponent<Interactable>();
            host.WalkTo(() => character.transform.position);
            for (int i = 0; i < 20 && interactor.Interactable != interactable; i++)
            {
                host.Do("wait 0.5");
                host.WalkTo(() => character.transform.position, 0.15f);
            }
            Assert.Same(interactable, interactor.Interactable);
        }

        /// <summary>Walks up to the character and interacts, again while the interaction does not open (a
        /// paused player's is ignored); gives the exercise that opened, if any.</summary>
        public static IExercise TalkTo(this Host.Host host, Component character)
        {
            var interactable = character.GetComponent<Interactable>();
            for (int i = 0; i == 0 || (i < 20 && !interactable.IsInteracting); i++)
            {
                if (i > 0) host.Do("wait 0.5");
                host.WalkUpTo(character);
                host.Do("press Interact");
            }
            return Main.Game.Exercise;
        }

        /// <summary>Waits half a second at a time until the condition holds.</summary>
        public static void Until(this Host.Host host, Func<bool> done)
        {
            for (int i = 0; i < 120 && !done(); i++) host.Do("wait 0.5");
            Assert.True(done());
        }

        public static PatientBrain[] Patients(PatientState state)
            => Object.FindObjectsOfType<PatientBrain>().Where(p => p.PatientModel.State == state).ToArray();

        public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        public static GameObject Named(string name) => Host.Host.Objects().FirstOrDefault(g => g.name == name);

        public static string[] Lines(string screen, string prefix)
            => screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(prefix, StringComparison.Ordinal)).ToArray();
    }
}
