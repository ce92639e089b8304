/*
 * Checks the level rules and the import and save error paths that the player's jobs depend on. The
 * level rules cover how answer time and correctness pick one of eight steps, what happens below
 * zero and when no question is left, and what a round scores. The CSV checks cover header
 * skipping, bad cells, short rows, empty saves and cancelled panels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using MathMVP.Data;
using MathMVP.Utils;
using Xunit;

namespace MathMVP.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests : SceneTest
    {
        #region Level

        /// <summary>
        /// With T = 1.75 s and M = 0.5 s: T - M is still super quick, T quick and T + M slow.
        /// </summary>
        [Theory]
        [InlineData(1.25f, true, 1)]
        [InlineData(1.25f, false, 2)]
        [InlineData(1.75f, true, 3)]
        [InlineData(1.75f, false, 4)]
        [InlineData(2.25f, true, 5)]
        [InlineData(2.25f, false, 6)]
        [InlineData(2.5f, true, 7)]
        [InlineData(2.5f, false, 8)]
        public void EachSpeedBandAddsItsOwnStep(float seconds, bool correct, int step)
        {
            // Starting level 1, margin 0.5 and steps 1 to 8 make each step's value equal its
            // index, so the level reached is 1 + step. For example, a wrong answer at 2.25 s is
            // step 6, giving level 7.
            Panel(ConsoleKey.C, TempFile("Starting Dificulty\n1,0.5,1,2,3,4,5,6,7,8"));
            scene.Press(ConsoleKey.P);
            Answer(correct, seconds);
            Assert.Equal(1 + step, scene.Settings.CurrentScore_RuntimeValue);
        }

        [Fact]
        public void ALevelBelowZeroBecomesOne()
        {
            scene.Press(ConsoleKey.P);
            // Every wrong step in the asset is negative, the smallest drop being -32, so level 1
            // goes below zero and comes back as 1.
            Answer(false);
            Assert.Equal(Question(1).QuestionText, UI.QuestionText.text);
            Assert.DoesNotContain("Run out of questions", log.ToString());
        }

        [Fact]
        public void EachRoundScoresItsHighestLevelAndCurrentScoreKeepsTheBest()
        {
            scene.Press(ConsoleKey.P);
            // Round one reaches 98 and then drops. The score shows the round's highest level, and
            // round two, with only a wrong answer, scores 1.
            Answer(true);
            Answer(false);
            Frames(240);
            Assert.Equal("98", UI.ScoreText.text);

            scene.Press(ConsoleKey.P);
            Answer(false);
            Frames(240);
            Assert.Equal("1", UI.ScoreText.text);
            Assert.Equal(98, scene.Settings.CurrentScore_RuntimeValue);
        }

        [Fact]
        public void RunningOutOfQuestionsKeepsTheQuestionShownAndWhereItsAnswerStands()
        {
            scene.Settings.LoadedQuestions.RemoveAll(q => q.Difficulty != 1);
            scene.Press(ConsoleKey.P);
            for (int i = 0; i < 6; i++)
                Answer(true);
            Assert.Contains("Run out of questions..", log.ToString());
            Assert.Equal(Question(1).QuestionText, UI.QuestionText.text);
            // Only level-1 questions remain, so each of the six climbs of 97 finds no question.
            // The level still reaches 1 + 6 × 97 = 583 while the first question stays on screen.
            Assert.Equal(1 + 6 * 97, scene.Settings.CurrentScore_RuntimeValue);
        }

        #endregion

        #region CSV

        [Fact]
        public void QuestionsImportSkipsRowsBeforeTheHeaderZeroesBadCellsAndStopsAtAShortRow()
        {
            // The row before the header is skipped, and an "x" cell reads as 0. The short row "6,3
            // + 3" stops the import and logs an error, so the 7 row is never read.
            Panel(ConsoleKey.I, TempFile("9,before,1,2,3,4\nDificulty,Sum\nx,2 + 3,5,4,x,7\n6,3 + 3\n7,3 + 4,7,6,8,9"));
            var question = Assert.Single(scene.Settings.LoadedQuestions);
            Assert.Equal(0, question.Difficulty);
            Assert.Equal(new[] { 4f, 0f, 7f }, question.WrongAnswer);
            Assert.Contains("Error", log.ToString());
        }

        [Fact]
        public void SettingsImportTakesTheLastRow()
        {
            // Of the two value rows, the second wins.
            Panel(ConsoleKey.C, TempFile("Starting Dificulty\n14,0.25,1,2,3,4,5,6,7,8\n27,0.75,1,2,3,4,5,6,7,9"));
            Assert.Equal((27, 0.75f, 9), (scene.Settings.StartingDificultyLevel_RuntimeValue, scene.Settings.OSTMargin_RuntimeValue, scene.Settings.DificultyLevel8_RuntimeValue));
        }

        [Fact]
        public void SavingNoQuestionsGivesTheHeaderAloneAndAnEmptyPathWritesNothing()
        {
            var path = Path.GetTempFileName();
            CSVImporter.SaveQuestions(',', new List<Question>(), path);
            Assert.Equal("Dificulty,Sum,Answer,Wrong Answer 1,Wrong Answer 2,Wrong Answer 3", File.ReadAllText(path));
            // This call has no assertion: it passes as long as an empty path throws nothing.
            CSVImporter.SaveQuestions(',', scene.Settings.LoadedQuestions, string.Empty);
        }

        [Fact]
        public void CancelledPanelsLeaveTheSettingsAsTheyWere()
        {
            var questions = scene.Settings.LoadedQuestions;
            foreach (var button in new[] { ConsoleKey.I, ConsoleKey.C, ConsoleKey.E })
                Panel(button, string.Empty);
            Assert.Equal(3, Regex.Matches(log.ToString(), "Unable to open file").Count);
            Assert.Same(questions, scene.Settings.LoadedQuestions);
            Assert.Equal(13, questions.Count);
            Assert.Equal(1, scene.Settings.StartingDificultyLevel_RuntimeValue);
        }

        #endregion
    }
}
