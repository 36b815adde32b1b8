using System;
using System.Globalization;
using System.IO;
using Example;
using TeltaNix.GameSave;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test: a reset engine, its own data folder, a seeded Random, English, the log captured.
    /// </summary>
    public abstract class Host : IDisposable
    {
        private static readonly string assets = Application.streamingAssetsPath;
        private readonly TextWriter console = Console.Out;
        protected readonly StringWriter log = new StringWriter();
        protected readonly string data = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));

        protected Host()
        {
            EngineHost.Reset();
            Directory.CreateDirectory(data);
            Application.persistentDataPath = data;
            Application.streamingAssetsPath = assets;
            UnityEngine.Random.InitState(7);
            Console.SetOut(log);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Console.SetOut(console);
            try { Directory.Delete(data, true); } catch (IOException) { }
        }

        protected string Log => log.ToString();

        /// <summary>
        /// Starts the program in a language, as Program.Main does.
        /// </summary>
        protected void Menu(string culture = "en-US")
        {
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            Program.Setup();
            UnityEngine.Random.InitState(7);
        }

        /// <summary>
        /// Quits and starts again on the same saved data.
        /// </summary>
        protected void Restart()
        {
            EngineHost.Reset();
            Program.Setup();
        }

        protected void Cmd(params string[] lines)
        {
            foreach (var line in lines)
            {
                Commands.Run(line);
            }
        }

        /// <summary>
        /// What the `show` command prints now.
        /// </summary>
        protected string Screen()
        {
            int at = log.GetStringBuilder().Length;
            Commands.Show();
            return log.ToString().Substring(at).Replace("\r", "");
        }

        protected static T One<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        protected static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

        /// <summary>
        /// From the menu with this progress saved, taps PLAY and the stage, and waits for the HUD.
        /// </summary>
        protected void Play(string progress, int stage)
        {
            Menu();
            PlayerDataManager.instance.SaveProgress(progress);
            Cmd("tap PLAY", "wait 2.5", "tap " + (stage + 1), "wait 7");
        }

        protected void NoErrors() => Assert.DoesNotContain("ERROR", Log);

        protected static GameObject Obj(string name, Vector3 position = default, string tag = null)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            if (tag != null)
            {
                go.tag = tag;
            }
            return go;
        }
    }
}
