using System;
using System.Collections.Generic;
using UnityEngine;

namespace MathMVP.Data
{
    /// <summary>
    /// Asset that holds both the inspector values and their runtime copies. The runtime copies are
    /// NonSerialized, so changes made during play are not written back into the asset.
    /// </summary>
    [CreateAssetMenu()]
    public class AppSettings : ScriptableObject, ISerializationCallbackReceiver
    {

        /// <summary>
        /// Initial game settings that are gonna loaded into the runtime values.
        /// </summary>
        #region Game Configuration

        public int GameLenght_InitialValue;

        public float OptimumSolveTime_InitialValue;

        #endregion

        /// <summary>
        /// Questions are looked up by exact Difficulty. GameManager takes the first entry whose
        /// Difficulty equals the current level, so later entries with the same Difficulty are never
        /// picked.
        /// </summary>
        public List<Question> LoadedQuestions;

        /// <summary>
        /// Player Runtime values and data
        /// </summary>
        #region Player Runtime And Data
        [NonSerialized]public int CurrentScore_RuntimeValue = 0;
        #endregion

        /// <summary>
        /// Game settings that are loaded and might change during runtime.
        /// </summary>
        #region Game Runtime Configuration
        [NonSerialized] public int GameLenght_RuntimeValue;
        [NonSerialized] public float OptimumSolveTime_RuntimeValue;
        /// <summary>
        /// Steps added to the current difficulty level after each answer. Odd numbers apply to a
        /// correct answer and even numbers to a wrong one. Pairs run from the quickest band (1,2)
        /// to the slowest (7,8).
        /// </summary>
        [NonSerialized] public int DificultyLevel1_RuntimeValue;
        [NonSerialized] public int DificultyLevel2_RuntimeValue;
        [NonSerialized] public int DificultyLevel3_RuntimeValue;
        [NonSerialized] public int DificultyLevel4_RuntimeValue;
        [NonSerialized] public int DificultyLevel5_RuntimeValue;
        [NonSerialized] public int DificultyLevel6_RuntimeValue;
        [NonSerialized] public int DificultyLevel7_RuntimeValue;
        [NonSerialized] public int DificultyLevel8_RuntimeValue;
        /// <summary>
        /// Width in seconds of the quick and slow bands on each side of the optimum solve time.
        /// </summary>
        [NonSerialized] public float OSTMargin_RuntimeValue;
        [NonSerialized] public int StartingDificultyLevel_RuntimeValue;
        #endregion


        /// <summary>
        /// Initial game settings that are gonna loaded into the runtime values.
        /// </summary>
        #region Game Initial Configuration

        public int DificultyLevel1_InitialValue = 97;
        public int DificultyLevel2_InitialValue = -32;
        public int DificultyLevel3_InitialValue = 13;
        public int DificultyLevel4_InitialValue = -41;
        public int DificultyLevel5_InitialValue = -3;
        public int DificultyLevel6_InitialValue = -62;
        public int DificultyLevel7_InitialValue = -25;
        public int DificultyLevel8_InitialValue = -67;
        public float OSTMargin_InitialValue = 0.5f;
        public int StartingDificultyLevel_InitialValue = 1;
        #endregion

        /// <summary>
        /// Game configuration and game save data.
        /// </summary>
        #region App Configuration And Data
        [NonSerialized] public string Log = string.Empty;
        #endregion



        #region Initialization & Clean up
        public void OnEnable()
        {
        }

        /// <summary>
        /// Automatically called when a deserialization occurs (when a level is loaded, e.g)
        /// </summary>
        public void OnAfterDeserialize()
        {
            //Initializing the gameSettings
            GameLenght_RuntimeValue = GameLenght_InitialValue;
            OptimumSolveTime_RuntimeValue = OptimumSolveTime_InitialValue;
            StartingDificultyLevel_RuntimeValue = StartingDificultyLevel_InitialValue;
            OSTMargin_RuntimeValue = OSTMargin_InitialValue;

            DificultyLevel1_RuntimeValue = DificultyLevel1_InitialValue;
            DificultyLevel2_RuntimeValue = DificultyLevel2_InitialValue;
            DificultyLevel3_RuntimeValue = DificultyLevel3_InitialValue;
            DificultyLevel4_RuntimeValue = DificultyLevel4_InitialValue;
            DificultyLevel5_RuntimeValue = DificultyLevel5_InitialValue;
            DificultyLevel6_RuntimeValue = DificultyLevel6_InitialValue;
            DificultyLevel7_RuntimeValue = DificultyLevel7_InitialValue;
            DificultyLevel8_RuntimeValue = DificultyLevel8_InitialValue;

        }

        /// <summary>
        /// Automatically called when a serialization occurs (when a level is unloaded, unloaded, e.g)
        /// </summary>
        public void OnBeforeSerialize()
        {

        }
        #endregion

        #region Save

        public void SaveValues()
        {
        }
        #endregion

        #region Load

        public void LoadFromJson()
        {
        }
        #endregion
    }

    [System.Serializable]
    public class Question
    {
        public int Difficulty;
        public string QuestionText;
        public float CorrectAnswer;
        public float[] WrongAnswer;
    }
}
