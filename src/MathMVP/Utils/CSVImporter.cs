/*
 * Reads question rows and runtime settings from separator-delimited text fetched with Unity's WWW
 * into an AppSettings object, and writes question lists back out in the same column layout. Both
 * import methods split the text into lines and skip everything up to a header row, which they
 * recognise by its first field. They then parse each following line by fixed column positions that
 * the writer also uses. Float columns are read and written with the invariant culture, and a row
 * that is too short makes an import log an error and return false, keeping whatever earlier rows
 * already set.
 */
using System.Collections.Generic;
using UnityEngine;
using MathMVP.Data;
using System;
using System.Linq;
using System.IO;
using System.Globalization;

namespace MathMVP.Utils
{
    public static class CSVImporter
    {
        #region Constants

        /// <summary>
        /// Values the first field of a header row must equal exactly; on import, every line up to
        /// and including that header is skipped.
        /// </summary>
        private const string parse_start_Questions = "Dificulty";
        private const string parse_start_Settings = "Starting Dificulty";


        /// <summary>
        /// Column positions of a question row, used both to read rows and to order the header and
        /// fields written by SaveQuestions, so changing one changes the file layout in both
        /// directions.
        /// </summary>
        private const int id_dificulty = 0;
        private const int id_questionText = 1;
        private const int id_answer = 2;
        private const int id_wrongAnswer1 = 3;
        private const int id_wrongAnswer2 = 4;
        private const int id_wrongAnswer3 = 5;

        /// <summary>
        /// Column positions of a settings row: starting level, margin, then eight per-level values.
        /// </summary>
        private const int id_StartingDificulty = 0;
        private const int id_OstMargin = 1;
        private const int id_DifficulLvl1 = 2;
        private const int id_DifficulLvl2 = 3;
        private const int id_DifficulLvl3 = 4;
        private const int id_DifficulLvl4 = 5;
        private const int id_DifficulLvl5 = 6;
        private const int id_DifficulLvl6 = 7;
        private const int id_DifficulLvl7 = 8;
        private const int id_DifficulLvl8 = 9;
        #endregion

        /// <summary>
        /// Replaces settings.LoadedQuestions with a new list and appends one Question per data row
        /// after the header, in file order.
        /// </summary>
        public static bool ImportQuestions(string pathToCSV, char separator, AppSettings settings)
        {
            WWW www = new WWW(pathToCSV);
            string[] allLines = www.text.Split('\n');

            bool startFlag = false;
            settings.LoadedQuestions = new List<Question>();

            foreach (string line in allLines)
            {
                // Trimming also drops a trailing carriage return, so files with CRLF line endings
                // split cleanly.
                if (line.Trim().Length == 0)
                    continue;

                var splitLine = line.Trim().Split(separator);

                if (!startFlag)
                {
                    if (splitLine[0].Equals(parse_start_Questions))
                        startFlag = true;

                    continue;
                }

                try
                {
                    var q = new Question();
                    // The TryParse results are ignored, so an unparsable cell leaves that field at
                    // zero instead of failing the import.
                    int.TryParse(splitLine[id_dificulty], out q.Difficulty);
                    q.QuestionText = splitLine[id_questionText];

                    q.WrongAnswer = new float[3];

                    
                    float.TryParse(splitLine[id_wrongAnswer1], NumberStyles.Float, CultureInfo.InvariantCulture, out q.WrongAnswer[0]);
                    float.TryParse(splitLine[id_wrongAnswer2], NumberStyles.Float, CultureInfo.InvariantCulture, out q.WrongAnswer[1]);
                    float.TryParse(splitLine[id_wrongAnswer3], NumberStyles.Float, CultureInfo.InvariantCulture, out q.WrongAnswer[2]);

                    float.TryParse(splitLine[id_answer], NumberStyles.Float, CultureInfo.InvariantCulture, out q.CorrectAnswer);

                    settings.LoadedQuestions.Add(q);
                }
                catch (Exception)
                {
                    // Reached mainly when a row has fewer than six fields; questions added before
                    // that row stay in LoadedQuestions.
                    Debug.LogError("Error found parsing settings.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the settings section into the RuntimeValue fields of settings. Every data row
        /// after the header writes the same fields, so with several rows the last one wins. A row
        /// with fewer than ten fields logs an error and returns false after earlier rows have been
        /// applied.
        /// </summary>
        public static bool ImportConfig(string pathToCSV, char separator, AppSettings settings)
        {
            WWW www = new WWW(pathToCSV);
            string[] allLines = www.text.Split('\n');

            bool startFlag = false;

            foreach (string line in allLines)
            {
                if (line.Trim().Length == 0)
                    continue;

                var splitLine = line.Trim().Split(separator);

                if (!startFlag)
                {
                    if (splitLine[0].Equals(parse_start_Settings))
                        startFlag = true;

                    continue;
                }

                try
                {
                    int.TryParse(splitLine[id_StartingDificulty],   out settings.StartingDificultyLevel_RuntimeValue);
                    float.TryParse(splitLine[id_OstMargin],         NumberStyles.Float, CultureInfo.InvariantCulture, out settings.OSTMargin_RuntimeValue);
                    int.TryParse(splitLine[id_DifficulLvl1],        out settings.DificultyLevel1_RuntimeValue);
                    int.TryParse(splitLine[id_DifficulLvl2],        out settings.DificultyLevel2_RuntimeValue);
                    int.TryParse(splitLine[id_DifficulLvl3],        out settings.DificultyLevel3_RuntimeValue);
                    int.TryParse(splitLine[id_DifficulLvl4],        out settings.DificultyLevel4_RuntimeValue);
                    int.TryParse(splitLine[id_DifficulLvl5],        out settings.DificultyLevel5_RuntimeValue);
                    int.TryParse(splitLine[id_DifficulLvl6],        out settings.DificultyLevel6_RuntimeValue);
                    int.TryParse(splitLine[id_DifficulLvl7],        out settings.DificultyLevel7_RuntimeValue);
                    int.TryParse(splitLine[id_DifficulLvl8],        out settings.DificultyLevel8_RuntimeValue);
                }
                catch (Exception)
                {
                    Debug.LogError("Error found parsing settings.");
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Builds the whole file as one string: a header row whose first field equals the import
        /// marker, so ImportQuestions can read the output back, then one row per question. For
        /// example, with ',' a question of difficulty 2, text "3+4", answer 7 and wrong answers 6,
        /// 8, 5 becomes "2,3+4,7,6,8,5".
        /// </summary>
        public static void SaveQuestions(char separator, List<Question> questions, string path)
        {

            string[] columns =
            {
                parse_start_Questions,
                "Sum",
                "Answer",
                "Wrong Answer 1",
                "Wrong Answer 2",
                "Wrong Answer 3",
            };

            string texCSV =
                columns[id_dificulty] + separator +
                columns[id_questionText] + separator +
                columns[id_answer] + separator +
                columns[id_wrongAnswer1] + separator +
                columns[id_wrongAnswer2] + separator +
                columns[id_wrongAnswer3];

            // Newlines go only between rows, with none after the last, so an empty list yields
            // just the header line.
            if (questions.Count > 0)
                texCSV += '\n';

            foreach (var item in questions)
            {
                texCSV += item.Difficulty.ToString();
                texCSV += separator;

                texCSV += item.QuestionText;
                texCSV += separator;

                // Written with the invariant culture to match the invariant parse on import; for
                // example, 2.5 stays "2.5" and is not written as "2,5".
                texCSV += item.CorrectAnswer.ToString(CultureInfo.InvariantCulture);
                texCSV += separator;

                texCSV += item.WrongAnswer[0].ToString(CultureInfo.InvariantCulture);
                texCSV += separator;

                texCSV += item.WrongAnswer[1].ToString(CultureInfo.InvariantCulture);
                texCSV += separator;

                texCSV += item.WrongAnswer[2].ToString(CultureInfo.InvariantCulture);

                if (item != questions.Last())
                    texCSV += '\n';
            }


            // An empty path skips writing entirely.
            if (path != string.Empty)
            {
                System.IO.File.WriteAllText(path, texCSV);
            }
        }


    }
}
