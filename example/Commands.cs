using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Example
{
    /// <summary>
    /// What a person does to the phone: tap, the back key, waiting, and what the physics would report
    /// (a block or a pickup reaching the character); and what the screen shows.
    /// </summary>
    public static class Commands
    {
        public const string Help =
            "tap NAME       tap a visible button by its name (screen lists them)\n" +
            "back           press the back key\n" +
            "wait SECONDS   let the game run\n" +
            "hit            a block reaches the character\n" +
            "pickup KIND    a pickup reaches the character: Strawberry, Grape, Pineapple, Candy, Cheese, Chili, Shield\n" +
            "pause, resume  the app goes to the background and comes back\n" +
            "network on|off switch the phone's network\n" +
            "screen         print each panel on screen with its texts and buttons\n" +
            "quit           close the app\n" +
            "help           this list";

        static Transform Screen
        {
            get { return Editor.Get<Transform>(UIManager.Instance, "active"); }
        }

        /// <summary>
        /// The panels a touch reaches: the topmost popup covers everything beneath it.
        /// </summary>
        static List<Transform> Reachable()
        {
            var panels = new List<Transform>();
            foreach (Transform panel in Screen)
            {
                if (panel.GetComponent<PanelPopup>() != null)
                {
                    panels.Clear();
                }
                panels.Add(panel);
            }
            return panels;
        }

        /// <summary>
        /// The buttons a person can tap now; when names repeat, the topmost panel's comes last.
        /// </summary>
        public static List<Button> Buttons()
        {
            var buttons = new List<Button>();
            foreach (Transform panel in Reachable())
            {
                buttons.AddRange(panel.GetComponentsInChildren<Button>());
            }
            return buttons.FindAll(b => b.isActiveAndEnabled && b.interactable);
        }

        public static bool Tap(string name)
        {
            Button button = Buttons().FindLast(b => b.name == name);
            bool tapped = Host.Tap(button);
            Host.Run(0.5f);
            return tapped;
        }

        public static void Back()
        {
            Host.PressKey(KeyCode.Escape);
            Host.Run(0.5f);
        }

        public static void Wait(float seconds)
        {
            Host.Run(seconds);
        }

        public static void Hit()
        {
            Touch("Block");
        }

        public static void Pickup(string kind)
        {
            Touch(kind);
        }

        static void Touch(string tag)
        {
            GameObject character = LevelManager.Instance.Character.gameObject;
            GameObject thing = new GameObject(tag);
            thing.tag = tag;
            thing.AddComponent<Collider>();
            thing.transform.position = character.transform.position;
            Host.Trigger(character, thing);
            if (thing != null)
            {
                UnityEngine.Object.Destroy(thing);
            }
            Host.Run(0.5f);
        }

        /// <summary>
        /// Each panel on screen with its visible texts and the buttons that can be tapped.
        /// </summary>
        public static string Show()
        {
            var text = new StringBuilder();
            foreach (Transform panel in Screen)
            {
                text.Append("[").Append(panel.name.Replace("(Clone)", "")).AppendLine("]");
                foreach (TMP_Text label in panel.GetComponentsInChildren<TMP_Text>())
                {
                    if (label.text.Length > 0 && label.alpha > 0f)
                    {
                        text.Append("  ").Append(label.name).Append(": ").AppendLine(label.text);
                    }
                }
                var names = new List<string>();
                foreach (Button button in Buttons())
                {
                    if (button.transform.IsChildOf(panel))
                    {
                        names.Add(button.name);
                    }
                }
                if (names.Count > 0)
                {
                    text.Append("  buttons: ").AppendLine(string.Join(", ", names));
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Runs one typed command; false when the app has quit.
        /// </summary>
        public static bool Run(string line, Action<string> print)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0].ToLowerInvariant())
            {
                case "tap":
                    if (!Tap(argument))
                    {
                        print("No button '" + argument + "' to tap.");
                    }
                    break;
                case "back":
                    Back();
                    break;
                case "wait":
                    float seconds;
                    Wait(float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? seconds : 1f);
                    break;
                case "hit":
                    Hit();
                    break;
                case "pickup":
                    Pickup(argument);
                    break;
                case "pause":
                    Host.Pause(true);
                    break;
                case "resume":
                    Host.Pause(false);
                    Host.Run(0.5f);
                    break;
                case "network":
                    Host.SetReachability(argument == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork);
                    break;
                case "screen":
                    print(Show());
                    break;
                case "quit":
                    Host.Quit();
                    break;
                case "help":
                    print(Help);
                    break;
                default:
                    print("Unknown command; type help.");
                    break;
            }
            return !Host.HasQuit;
        }
    }
}
