// The Unity scene's and the player's part: builds what the scene would hold, then runs frames in real
// time, turns the terminal's keys into the player's keys and button presses, and prints what is shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MathMVP.Data;
using MathMVP.Managers;
using MathMVP.Utils;
using UnityEngine;
using UnityEngine.UI;
using UIElement = DoozyUI.UIElement;

namespace MathMVP.Example
{
    /// <summary>
    /// Holds the settings, the managers and the UI elements that Build wires together. Press turns
    /// keys into Input reports or menu handler calls, Screen renders the view from element
    /// visibility, and Main alternates draining keys, running one frame and printing changed views.
    /// </summary>
    public class Scene
    {
        public AppSettings Settings;
        public GameManager GameManager;
        public UIManager UIManager;
        /// <summary>
        /// GameScreen.Visible decides which view Screen prints and whether Press treats keys other
        /// than answer keys as menu buttons.
        /// </summary>
        public UIElement GameScreen, Results;
        public UIElement[] Options;

        /// <summary>
        /// The game's answer keys, reported to Input as released.
        /// </summary>
        private static readonly Dictionary<ConsoleKey, KeyCode> answerKeys = new Dictionary<ConsoleKey, KeyCode>
        {
            { ConsoleKey.UpArrow, KeyCode.UpArrow }, { ConsoleKey.W, KeyCode.W },
            { ConsoleKey.DownArrow, KeyCode.DownArrow }, { ConsoleKey.S, KeyCode.S },
            { ConsoleKey.LeftArrow, KeyCode.LeftArrow }, { ConsoleKey.A, KeyCode.A },
            { ConsoleKey.RightArrow, KeyCode.RightArrow }, { ConsoleKey.D, KeyCode.D },
        };

        private static readonly string[] places = { "top", "left", "right", "bottom" };

        /// <summary>
        /// Loads the scene: the settings asset with the shipped questions, the managers on one object
        /// and the UI elements they are wired to. The menu shows.
        /// </summary>
        public static Scene Build()
        {
            // Clears live behaviours, coroutines, keys and game time, so a scene built earlier in
            // this process gets no more frames.
            Engine.Reset();
            var scene = new Scene { Settings = ScriptableObject.CreateInstance<AppSettings>() };
            // These are inspector values. OnAfterDeserialize copies them into the runtime values
            // the menu prints, so the menu starts at 60 s and 1.75 s.
            scene.Settings.GameLenght_InitialValue = 60;
            scene.Settings.OptimumSolveTime_InitialValue = 1.75f;
            CSVImporter.ImportQuestions(new Uri(Path.Combine(AppContext.BaseDirectory, "Questions.csv")).AbsoluteUri, ',', scene.Settings);
            scene.Settings.OnAfterDeserialize();

            var root = new GameObject("MathMVP");
            // The root stays inactive while components are added, so no Awake runs until
            // SetActive(true) below, by which time settings, clips and UI references are all set.
            root.SetActive(false);
            scene.GameManager = root.AddComponent<GameManager>();
            var ui = scene.UIManager = root.AddComponent<UIManager>();
            var sound = root.AddComponent<SoundManager>();
            sound.Player = root.AddComponent<AudioSource>();
            sound.PositiveSound = new AudioClip { name = "PositiveSound" };
            sound.NegativeSound = new AudioClip { name = "NegativeSound" };
            // Both managers hold one instance, so a value either writes is the one the other
            // reads.
            scene.GameManager.Settings = ui.Settings = scene.Settings;

            scene.GameScreen = Element("GameScreen", out ui.QuestionText);
            scene.Options = new[]
            {
                Element("GameScreen-Opt1", out ui.AnswerCorrect),
                Element("GameScreen-Opt2", out ui.AnswerWrong1),
                Element("GameScreen-Opt3", out ui.AnswerWrong2),
                Element("GameScreen-Opt4", out ui.AnswerWrong3),
            };
            scene.Results = Element("Results", out ui.ScoreText);
            // Four entries, so Next cycles the value 0 to 3; the solve time then steps 2, 2.25,
            // 2.5 and back to 1.75.
            ui.OstDropdown = new GameObject("OstDropdown").AddComponent<Dropdown>();
            ui.OstDropdown.Options.AddRange(new[] { "1.75 s", "2 s", "2.25 s", "2.5 s" });
            ui.LenghtDropdown = new GameObject("LenghtDropdown").AddComponent<Dropdown>();
            ui.LenghtDropdown.Options.AddRange(new[] { "60 s", "120 s", "180 s" });
            // UIElement starts visible, so everything is hidden here. With GameScreen and Results
            // hidden, Screen shows the menu.
            foreach (var element in scene.Options.Append(scene.GameScreen).Append(scene.Results))
            {
                element.Hide(true);
            }

            // Awakens the root's behaviours in the order they were added. The UIElements were on
            // active objects and woke when added.
            root.SetActive(true);
            return scene;
        }

        /// <summary>
        /// The Text lives on a child object whose parent is the element's transform. That link is
        /// how Place and Screen reach the element's anchors and visibility from a Text. Name and
        /// Category are what DoozyUI's UIManager matches.
        /// </summary>
        private static UIElement Element(string name, out Text text)
        {
            var element = new GameObject(name).AddComponent<UIElement>();
            element.Name = name;
            element.Category = "MathMVP";
            text = new GameObject(name + "-Text").AddComponent<Text>();
            text.transform.parent = element.transform;
            return element;
        }

        /// <summary>
        /// The player presses a key: an answer key goes to Input; while the game screen is hidden the
        /// others are the menu's buttons. A handler that throws is logged, as the engine logs it.
        /// Gives false on Esc.
        /// </summary>
        public bool Press(ConsoleKey key)
        {
            // Handlers run here, outside Engine.Frame's logging, so catching keeps a throwing
            // handler from ending Main's loop.
            try
            {
                // Answer keys are reported whatever is shown. GetKeyUp sees them only during the
                // next Engine.Frame, so the game reacts then, not here.
                if (answerKeys.TryGetValue(key, out var code))
                {
                    Input.ReportKeyUp(code);
                }
                else if (!GameScreen.Visible)
                {
                    switch (key)
                    {
                        // UIElement shows and hides at once with no animation, so right after play
                        // the start animation is reported finished.
                        case ConsoleKey.P:
                            GameScreen.Show(false);
                            Array.ForEach(Options, option => option.Show(false));
                            Results.Hide(false);
                            UIManager.OnPressPlay();
                            UIManager.OnStartAnimationFinished();
                            break;
                        case ConsoleKey.O:
                            // The dropdown moves first, so the handler reads the new value.
                            Next(UIManager.OstDropdown);
                            UIManager.OnDropboxValueChange("OST");
                            break;
                        case ConsoleKey.L:
                            Next(UIManager.LenghtDropdown);
                            UIManager.OnDropboxValueChange("GameLenght");
                            break;
                        case ConsoleKey.I:
                            UIManager.OnClickUploadData();
                            break;
                        case ConsoleKey.C:
                            UIManager.OnClickUploadSettings();
                            break;
                        case ConsoleKey.E:
                            UIManager.OnClickDownloadData();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            // Escape matches no answer key or menu case, so it only ends the loop. Any other key
            // returns true, even after a logged error.
            return key != ConsoleKey.Escape;
        }

        private static void Next(Dropdown dropdown)
        {
            // Wraps past the last entry: with four options, 3 becomes (3 + 1) % 4 = 0.
            dropdown.value = (dropdown.value + 1) % dropdown.Options.Count;
        }

        /// <summary>
        /// Where an answer stands, as its parent's anchors put it.
        /// </summary>
        public static string Place(Text answer)
        {
            var anchor = answer.transform.parent.GetComponent<RectTransform>().anchorMin;
            // A y above 0.75 is top and below 0.25 is bottom; otherwise x decides, so (0.3, 0.5)
            // is left and (0.7, 0.5) is right. The bounds are strict, so y = 0.75 falls through to
            // the x test.
            return anchor.y > 0.75f ? "top" : anchor.y < 0.25f ? "bottom" : anchor.x > 0.5f ? "right" : "left";
        }

        /// <summary>
        /// What is shown, as text: the game screen, or the menu under the results when they show.
        /// </summary>
        public string Screen()
        {
            var ui = UIManager;
            if (GameScreen.Visible)
            {
                // Orders lines by index in places, so they read top, left, right, bottom whichever
                // answer sits where.
                var answers = new[] { ui.AnswerCorrect, ui.AnswerWrong1, ui.AnswerWrong2, ui.AnswerWrong3 }.OrderBy(answer => Array.IndexOf(places, Place(answer)));
                return "\n== " + ui.QuestionText.text + " ==   (arrows or W/A/S/D answer)" + string.Concat(answers.Select(answer =>
                    "\n  " + Place(answer).PadRight(7) + answer.text + " (" + Colour(answer.color) + (answer.transform.parent.GetComponent<UIElement>().Visible ? ")" : ", hidden)")));
            }
            var menu = "\n== MathMVP ==   round length " + Settings.GameLenght_RuntimeValue + " s, optimum solve time " + Settings.OptimumSolveTime_RuntimeValue + " s" +
                "\n  P play, O solve time, L round length, I upload data, C upload settings, E download data, Esc quit";
            return Results.Visible ? "\n== Results ==   highest level " + ui.ScoreText.text + menu : menu;
        }

        private static string Colour(Color color)
        {
            // Colours are compared by value. Anything neither pure green nor pure red, including a
            // Text's default black, prints as yellow.
            return color.Equals(Color.green) ? "green" : color.Equals(Color.red) ? "red" : "yellow";
        }

        public static void Main()
        {
            var scene = Build();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var last = clock.Elapsed;
            string shown = null;
            while (true)
            {
                // Drains every pending key first, so answer keys pressed between frames all land
                // in the same frame.
                while (Console.KeyAvailable)
                {
                    if (!scene.Press(Console.ReadKey(true).Key))
                        return;
                }
                var now = clock.Elapsed;
                // Real time since the last frame, including the handlers and the sleep, becomes
                // Time.deltaTime and advances coroutine waits.
                Engine.Frame((float)(now - last).TotalSeconds);
                last = now;
                var screen = scene.Screen();
                if (screen != shown)
                    Console.WriteLine(shown = screen);
                Thread.Sleep(16);
            }
        }
    }
}
