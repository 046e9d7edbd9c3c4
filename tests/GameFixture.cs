using System;
using System.IO;
using System.Reflection;
using com.veltano.android;
using Example;
using Facebook.Unity;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game afresh: a new data folder, no saved progress, the store answering
    /// unpaid, logged out, and the example's scene loaded and run to its start screen.
    /// </summary>
    public abstract class GameFixture : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected GameFixture()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
            PlayerPrefs.DeleteAll();
            StoreManger.AnswerPaid(false);
            UnityEngine.Random.InitState(7);
            Restart(true);
        }

        /// <summary>
        /// Quits and starts the game again with the saved progress; the scene is loaded, and when
        /// asked, run to its start screen.
        /// </summary>
        protected static void Restart(bool run)
        {
            Host.Reset();
            ClearStatics();
            FB.LogOut();
            Host.SetReachability(NetworkReachability.NotReachable);
            Scene.Build();
            if (run)
            {
                Host.Run(1f);
            }
            Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        }

        /// <summary>
        /// A new process would start with the game's static events and caches empty.
        /// </summary>
        static void ClearStatics()
        {
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly && (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(Settings)))
                    {
                        field.SetValue(null, null);
                    }
                }
            }
        }

        protected static StatisticsManager Stats
        {
            get { return StatisticsManager.Instance; }
        }

        protected static GameState State
        {
            get { return GameManager.Instance.CurrentGameState; }
        }

        protected static string Screen
        {
            get { return Commands.Show(); }
        }

        protected static void Tap(string name)
        {
            Assert.True(Commands.Tap(name), "no button " + name + " to tap:\n" + Commands.Show());
        }

        /// <summary>
        /// Plays a run from the start screen for the given seconds, then crashes into a block.
        /// </summary>
        protected static void PlayAndCrash(float seconds)
        {
            Tap("playButton");
            Commands.Wait(seconds);
            Commands.Hit();
        }

        /// <summary>
        /// A run ends and the save-me offer is skipped; a new high score's popup is closed too.
        /// </summary>
        protected static void FinishRun(float seconds = 2f)
        {
            PlayAndCrash(seconds);
            Tap("closeButton");
            if (Screen.Contains("[HighscorePanelPopup]"))
            {
                Tap("closeButton");
            }
            Assert.Equal(GameState.Result, State);
        }

        public void Dispose()
        {
            Assert.Empty(Host.Errors);
            Host.Reset();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
