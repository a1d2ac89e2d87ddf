using System;
using System.Linq;
using UnityEngine;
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

        public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        public static GameObject Named(string name) => Host.Host.Objects().FirstOrDefault(g => g.name == name);

        public static string[] Lines(string screen, string prefix)
            => screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(prefix, StringComparison.Ordinal)).ToArray();
    }
}
