/*
 * Runs the game in-process for tests: each Play clears the game assembly's statics, writes the
 * saved prefs, captures the console and builds a Game, keeping its start-up printing in
 * StartOutput. Run feeds typed commands and returns just their output, failing on any printed
 * exception. Statics and the console are shared, so a newer Play replaces the game that the static
 * helpers see.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using HopIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A run of the game as the example starts it, its statics fresh as in a new Unity run.</summary>
    public sealed class Play
    {
        private readonly StringWriter output = new StringWriter();
        private readonly Game game;
        public string PrefsFile { get; }
        public string StartOutput { get; }

        /// <summary>prefs: saved "key value" pairs; or the file of an earlier run.</summary>
        public Play(string prefsFile = null, params string[] prefs)
        {
            // Nulls every non-constant static field that holds a delegate or is typed as its own
            // declaring class, so no handler or stored instance survives from an earlier Play.
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!field.IsLiteral && (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == type))
                        field.SetValue(null, null);
            PrefsFile = prefsFile ?? Path.GetTempFileName();
            if (prefs.Length > 0)
                File.WriteAllLines(PrefsFile, prefs.Select(p => p.Replace(' ', '\t')));
            // Redirected before the Game is built so that its start-up output lands in
            // StartOutput.
            Console.SetOut(output);
            game = new Game(PrefsFile);
            StartOutput = output.ToString();
            Assert.DoesNotContain("Exception", StartOutput);
        }

        /// <summary>Runs the typed commands; returns what they printed, screens included.</summary>
        public string Run(params string[] commands)
        {
            output.GetStringBuilder().Clear();
            foreach (string command in commands) game.Run(command);
            string text = output.ToString();
            Assert.DoesNotContain("Exception", text);
            return text;
        }

        /// <summary>
        /// Picks the nth match, counting from 1 at the leftmost by x.
        /// </summary>
        public static GameObject Find(string name, int n = 1) =>
            Engine.Objects().Where(o => o.name == name).OrderBy(o => o.transform.position.x).ElementAt(n - 1);

        public static GameManager Manager => GameManager.instance;
        public static Transform Player => GameManager.instance.Player.transform;
        public static int Pref(string key) => PlayerPrefs.GetInt(key);
    }
}
