using System;
using System.Collections.Generic;
using System.IO;
using MathMVP.Data;
using MathMVP.Example;
using MathMVP.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-ins hold static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MathMVP.Tests
{
    /// <summary>
    /// A fresh scene of the example, driven as the player drives it, with the log read back.
    /// </summary>
    public abstract class SceneTest
    {
        protected const float FrameTime = 0.25f;
        protected readonly Scene scene = Scene.Build();
        protected readonly StringWriter log = new StringWriter();

        private static readonly Dictionary<string, ConsoleKey> keys = new Dictionary<string, ConsoleKey>
        {
            { "top", ConsoleKey.UpArrow }, { "bottom", ConsoleKey.DownArrow }, { "left", ConsoleKey.LeftArrow }, { "right", ConsoleKey.RightArrow },
        };

        protected SceneTest()
        {
            Console.SetOut(log);
        }

        protected UIManager UI => scene.UIManager;

        protected void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Engine.Frame(FrameTime);
        }

        /// <summary>
        /// Presses the key of the place where the correct answer, or a wrong one, stands.
        /// </summary>
        protected Text Press(bool correct)
        {
            var answer = correct ? UI.AnswerCorrect : UI.AnswerWrong1;
            scene.Press(keys[Scene.Place(answer)]);
            return answer;
        }

        /// <summary>
        /// Answers so that the game measures the given time, its 0.2 s wait included.
        /// </summary>
        protected void Answer(bool correct, float seconds = 2 * FrameTime)
        {
            Frames((int)(seconds / FrameTime) - 2);
            Press(correct);
            Frames(2);
        }

        /// <summary>
        /// Presses a button that opens a file panel and answers it with a line.
        /// </summary>
        protected void Panel(ConsoleKey button, string answer)
        {
            Console.SetIn(new StringReader(answer + "\n"));
            scene.Press(button);
        }

        protected static string TempFile(string text)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The runtime values that a settings file sets, in its column order.
        /// </summary>
        protected static object[] Configuration(AppSettings s)
        {
            return new object[]
            {
                s.StartingDificultyLevel_RuntimeValue, s.OSTMargin_RuntimeValue,
                s.DificultyLevel1_RuntimeValue, s.DificultyLevel2_RuntimeValue, s.DificultyLevel3_RuntimeValue, s.DificultyLevel4_RuntimeValue,
                s.DificultyLevel5_RuntimeValue, s.DificultyLevel6_RuntimeValue, s.DificultyLevel7_RuntimeValue, s.DificultyLevel8_RuntimeValue,
            };
        }

        protected Question Question(int level)
        {
            return scene.Settings.LoadedQuestions.Find(q => q.Difficulty == level);
        }
    }
}
