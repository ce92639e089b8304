/*
 * Walks the example scene through each thing a player does: the menu at start, cycling the solve
 * time and round length, playing and answering, the end of a round, and loading or saving
 * questions and settings through the console panels. Each test works on the inherited scene and
 * its helpers. It presses keys and runs frames, then checks the settings' runtime values, the UI
 * texts and colours, which elements are visible, and the captured log.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using MathMVP.Data;
using MathMVP.Example;
using MathMVP.Utils;
using UnityEngine;
using Xunit;

namespace MathMVP.Tests
{
    /// <summary>
    /// One test a job of the game, as the player runs it.
    /// </summary>
    public class JobTests : SceneTest
    {
        [Fact]
        public void StartShowsTheMenuWithTheRoundLengthAndSolveTimeInForce()
        {
            // The values come from Build's initial values, which OnAfterDeserialize copied into
            // the runtime values.
            Frames(1);
            Assert.Contains("round length 60 s, optimum solve time 1.75 s", scene.Screen());
            Assert.False(scene.GameScreen.Visible || scene.Results.Visible);
        }

        [Fact]
        public void SolveTimeOptionsRunFromOneAndThreeQuartersToTwoAndAHalfSeconds()
        {
            // The dropdown starts at index 0, which is 1.75 s. Each O press moves it one entry,
            // and Next's modulo wraps the fourth press back to 1.75.
            foreach (var seconds in new[] { 2f, 2.25f, 2.5f, 1.75f })
            {
                scene.Press(ConsoleKey.O);
                Assert.Equal(seconds, scene.Settings.OptimumSolveTime_RuntimeValue);
            }
        }

        [Fact]
        public void RoundLengthOptionsRunFromOneToThreeMinutes()
        {
            foreach (var seconds in new[] { 120, 180, 60 })
            {
                scene.Press(ConsoleKey.L);
                Assert.Equal(seconds, scene.Settings.GameLenght_RuntimeValue);
            }
        }

        [Fact]
        public void PlayShowsTheStartingQuestionWithItsAnswersShuffledOverFourPlaces()
        {
            scene.Press(ConsoleKey.P);
            Assert.True(scene.GameScreen.Visible);
            var question = Question(1);
            var wrong = new[] { UI.AnswerWrong1, UI.AnswerWrong2, UI.AnswerWrong3 };
            Assert.Equal(question.QuestionText, UI.QuestionText.text);
            Assert.Equal(question.CorrectAnswer.ToString(), UI.AnswerCorrect.text);
            Assert.Equal(question.WrongAnswer.Select(a => a.ToString()).OrderBy(a => a), wrong.Select(a => a.text).OrderBy(a => a));
            // Four distinct places mean no two answers share an anchor.
            Assert.Equal(4, wrong.Append(UI.AnswerCorrect).Select(Scene.Place).Distinct().Count());

            var layouts = Enumerable.Range(0, 30).Select(_ =>
            {
                UI.OnPressPlay();
                return (Scene.Place(UI.AnswerCorrect), UI.AnswerWrong1.text);
            }).ToList();
            // Both checks fail only if all 30 replays give the same place for the correct answer,
            // or the same first wrong text.
            Assert.True(layouts.Select(l => l.Item1).Distinct().Count() > 1 && layouts.Select(l => l.Item2).Distinct().Count() > 1);
        }

        [Fact]
        public void AnswersShowRightOrWrongAndMoveTheLevel()
        {
            scene.Press(ConsoleKey.P);
            // A right answer given at once takes the asset's first step, 97, so level 1 becomes
            // 98. The correct answer's element is Options[0], which hides while the green shows,
            // and the level-98 question follows one frame later.
            var chosen = Press(true);
            Frames(1);
            Assert.Equal(Color.green, chosen.color);
            Assert.False(scene.Options[0].Visible);
            Assert.EndsWith("[sound] PositiveSound", log.ToString().Trim());
            Frames(1);
            Assert.Equal(Question(98).QuestionText, UI.QuestionText.text);

            // 1.5 s on this question is quick, whatever the first one took.
            Frames(4);
            // A wrong answer in the quick band takes the fourth step, -41, so 98 falls to 57.
            // CurrentScore keeps the best level reached, 98.
            chosen = Press(false);
            Frames(1);
            Assert.Equal(Color.red, chosen.color);
            Assert.EndsWith("[sound] NegativeSound", log.ToString().Trim());
            Frames(1);
            Assert.Equal(Question(57).QuestionText, UI.QuestionText.text);
            Assert.True(scene.Options.All(option => option.Visible));
            Assert.Equal(98, scene.Settings.CurrentScore_RuntimeValue);
        }

        [Fact]
        public void RoundEndsAfterItsLengthWithTheHighestLevelAndTheNextStartsAgain()
        {
            scene.Press(ConsoleKey.P);
            Answer(true);
            // After the answer the highest level is 98. The round is still running 237 frames on
            // and is over after one more frame, leaving only the results shown.
            Frames(237);
            Assert.True(scene.GameScreen.Visible);
            Frames(1);
            Assert.Equal("98", UI.ScoreText.text);
            Assert.True(scene.Results.Visible);
            Assert.False(scene.GameScreen.Visible || scene.Options.Any(option => option.Visible));

            // A new round starts from the starting level again, not from the level the last round
            // reached.
            scene.Press(ConsoleKey.P);
            Assert.Equal(Question(1).QuestionText, UI.QuestionText.text);
        }

        [Fact]
        public void UploadDataReplacesTheQuestions()
        {
            // The header row is followed by two rows with CRLF line ends. The 13 shipped questions
            // are replaced, not added to.
            Panel(ConsoleKey.I, TempFile("Dificulty,Sum,Answer,Wrong Answer 1,Wrong Answer 2,Wrong Answer 3\r\n2,1 + 1,2,3,4,5\r\n3,1 + 2,3,4,5,6"));
            var question = scene.Settings.LoadedQuestions.First();
            Assert.Equal(new[] { "1 + 1", "1 + 2" }, scene.Settings.LoadedQuestions.Select(q => q.QuestionText));
            Assert.Equal((2, 2f), (question.Difficulty, question.CorrectAnswer));
            Assert.Equal(new[] { 3f, 4f, 5f }, question.WrongAnswer);
        }

        [Fact]
        public void UploadSettingsSetsTheStartingLevelMarginAndSteps()
        {
            Panel(ConsoleKey.C, TempFile("Starting Dificulty,OST Margin,1,2,3,4,5,6,7,8\n14,0.25,1,2,3,4,5,6,7,8\n"));
            Assert.Equal(new object[] { 14, 0.25f, 1, 2, 3, 4, 5, 6, 7, 8 }, Configuration(scene.Settings));
        }

        [Fact]
        public void DownloadedQuestionsReadBackIn()
        {
            // A culture with a decimal comma, and an answer that needs it.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            scene.Settings.LoadedQuestions[0].CorrectAnswer = 2.5f;
            string Describe(Question q) => q.Difficulty + "|" + q.QuestionText + "|" + q.CorrectAnswer + "|" + string.Join(" ", q.WrongAnswer);
            var saved = scene.Settings.LoadedQuestions.Select(Describe).ToList();
            var path = Path.GetTempFileName();
            Panel(ConsoleKey.E, path);
            Panel(ConsoleKey.I, path);
            Assert.Equal(saved, scene.Settings.LoadedQuestions.Select(Describe));

            CSVImporter.SaveQuestions(';', scene.Settings.LoadedQuestions, path);
            CSVImporter.ImportQuestions(new Uri(path).AbsoluteUri, ';', scene.Settings);
            Assert.Equal(saved, scene.Settings.LoadedQuestions.Select(Describe));
        }

        [Fact]
        public void LoadingTheAssetCopiesItsInspectorValuesIntoTheRuntimeValues()
        {
            var settings = ScriptableObject.CreateInstance<AppSettings>();
            settings.GameLenght_InitialValue = 120;
            settings.OptimumSolveTime_InitialValue = 2.25f;
            settings.StartingDificultyLevel_InitialValue = 14;
            settings.OSTMargin_InitialValue = 0.25f;
            settings.OnAfterDeserialize();
            Assert.Equal((120, 2.25f), (settings.GameLenght_RuntimeValue, settings.OptimumSolveTime_RuntimeValue));
            // The eight steps were not set here, so they keep the asset's own initial values.
            Assert.Equal(new object[] { 14, 0.25f, 97, -32, 13, -41, -3, -62, -25, -67 }, Configuration(settings));
        }

        [Fact]
        public void TwoKeyLookupAddsAMissingOuterKeyOnlyThroughTheIndexer()
        {
            var dictionary = new MultiKeyDictionary<string, int, string>();
            Assert.False(dictionary.ContainsKey("a", 1));
            Assert.Empty(dictionary);
            // The indexer adds a missing outer key, while ContainsKey only reads. So "a" and then
            // "b" make Count 2.
            dictionary["a"][1] = "one";
            Assert.True(dictionary.ContainsKey("a", 1));
            Assert.False(dictionary.ContainsKey("a", 2));
            Assert.NotNull(dictionary["b"]);
            Assert.Equal(2, dictionary.Count);
        }
    }
}
