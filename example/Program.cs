using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The start: lays out the menu, then takes a player's commands from standard input, one a
    /// line, until its end, echoing each before what it prints.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Registers the two scenes, loads the menu and runs a second of frames, so that the
        /// language and the categories are read and the main menu is open.
        /// </summary>
        public static void Setup()
        {
            EngineHost.RegisterScene(0, MenuScene.Build);
            EngineHost.RegisterScene(1, GameScene.Build);
            SceneManager.LoadScene(0);
            EngineHost.Run(1f);
        }

        public static void Main()
        {
            Setup();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                Commands.Run(line);
            }
        }
    }
}
