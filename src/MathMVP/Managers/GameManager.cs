/*
 * Runs one timed round of a math quiz. Once the round is started and unlocked, Update polls
 * keyboard, button and stick input for one of four directions and compares it with a one-hot
 * AnswerScheme that marks where the correct answer sits, then hands the result to a short
 * coroutine. That coroutine changes the difficulty level from the answer time and correctness,
 * looks up the next question with exactly that difficulty in Settings, picks a new random scheme
 * and passes both to UIManager for layout. When the round clock reaches the configured length, the
 * best level reached is shown and the round state is reset. InitializeGame must run before input
 * is accepted, because it shows the first question through UIManager.SetQuestion, which sets the
 * side references that answer feedback reads.
 */
using MathMVP.Data;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MathMVP.Managers
{

    /// <summary>
    /// Awake fetches UIManager from this same GameObject, and RequireComponent makes sure one is
    /// there.
    /// </summary>
    [RequireComponent(typeof(UIManager))]
    public class GameManager : MonoBehaviour
    {

        /// <summary>
        /// Shared asset: timing thresholds, difficulty step values, round length and the question
        /// list are all read from its runtime fields, which UIManager also writes.
        /// </summary>
        public AppSettings Settings;

        /// <summary>
        /// Gates all of Update. UIManager sets it when play begins or the start animation ends, and
        /// it is cleared here when the round clock runs out.
        /// </summary>
        public bool Started;

        /// <summary>
        /// timeCounter is seconds since the round began and decides when it ends; timeToAnswer is
        /// seconds since the current question was shown and is reset after each answer is handled.
        /// </summary>
        private float timeCounter, timeToAnswer;

        private UIManager uiManager;
        /// <summary>
        /// Difficulty level used as the lookup key into the question list; only the step values in
        /// DiscoverNextQuestion change it, and it is reset to the starting level.
        /// </summary>
        private int currentDificultyLevel;

        private Question currentQuestion;
        private AnswerScheme currentAnswerScheme;
        /// <summary>
        /// Highest difficulty level reached in this round; it is shown as the result and set back
        /// to zero when the round ends.
        /// </summary>
        private int highScore;

        public float currentUpValue;
        public float currentDownValue;
        public float currentLeftValue;
        public float currentRightValue;

        /// <summary>
        /// Starts true so input is ignored until OnPressPlay clears it, even if Started is set
        /// earlier by the start animation.
        /// </summary>
        public bool Locked = true;
        private void Awake()
        {
            uiManager = gameObject.GetComponent<UIManager>();
            // Both get placeholder instances so they are not null before the first question is
            // set.
            currentAnswerScheme = new AnswerScheme();
            currentQuestion = new Question();
        }




        // Use this for initialization
        private void Start()
        {
        }


        private void Update()
        {
            if (!Started)
            {
                return;
            }

            // Both clocks advance only while Started is true.
            timeCounter += Time.deltaTime;
            timeToAnswer += Time.deltaTime;

            // With a 60 s length (dropdown index 0), the round ends on the first frame where the
            // float clock reaches 60.
            if (timeCounter >= Settings.GameLenght_RuntimeValue)
            {
                // The score text is written before highScore is reset below.
                uiManager.ScoreText.text = highScore.ToString();

                Started = false;
                // An answer still waiting in ButtonPressed belongs to the round that ended.
                StopAllCoroutines();
                timeCounter = 0;
                timeToAnswer = 0;
                highScore = 0;
                // The level goes back to the start value so the next round begins at the same
                // difficulty; the calls after it swap the game screen and answer panels for the
                // results screen.
                currentDificultyLevel = Settings.StartingDificultyLevel_RuntimeValue;
                DoozyUI.UIManager.HideUiElement("GameScreen", "MathMVP");
                DoozyUI.UIManager.HideUiElement("GameScreen-Opt1", "MathMVP");
                DoozyUI.UIManager.HideUiElement("GameScreen-Opt2", "MathMVP");
                DoozyUI.UIManager.HideUiElement("GameScreen-Opt3", "MathMVP");
                DoozyUI.UIManager.HideUiElement("GameScreen-Opt4", "MathMVP");
                DoozyUI.UIManager.ShowUiElement("Results", "MathMVP");


            }
            else
            {
                // Locked is checked only inside the running branch, so the round clock can still
                // end the round while input is locked.
                if(Locked)
                {
                    return;
                }
                // Up is tested first, then down, right and left, so a frame with several inputs
                // picks the earliest. Key checks fire once on release, but GetButton and stick
                // axes past 0.7 stay true on every frame they are held.
                if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W) || Input.GetButton("Y") || Input.GetAxis("Vertical") > 0.7f || Input.GetAxis("LS Vertical") > 0.7f || Input.GetAxis("RS Vertical") > 0.7f)
                {
                    // Cancelling the pending ButtonPressed means only the latest input is scored.
                    // While a button or stick is held, each frame restarts the 0.2 s delay, so the
                    // answer resolves 0.2 s after the last frame the input was seen.
                    StopAllCoroutines();

                    // Feedback is shown at once. Scoring uses the scheme flag below, not
                    // UIManager's text comparison.
                    uiManager.AnimateAnswer(UIManager.AnswerPositions.Top);

                    if (currentAnswerScheme.Up)
                    {
                        StartCoroutine(ButtonPressed(true));

                    }
                    else
                    {
                        StartCoroutine(ButtonPressed(false));

                    }

                }
                else if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S) || Input.GetButton("A") || Input.GetAxis("Vertical") < -0.7f || Input.GetAxis("LS Vertical") < -0.7f || Input.GetAxis("RS Vertical") < -0.7f)
                {
                    StopAllCoroutines();

                    uiManager.AnimateAnswer(UIManager.AnswerPositions.Bottom);

                    if (currentAnswerScheme.Down)
                    {
                        StartCoroutine(ButtonPressed(true));

                    }
                    else
                    {
                        StartCoroutine(ButtonPressed(false));

                    }
                }
                else if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D) || Input.GetButton("B") || Input.GetAxis("Horizontal") > 0.7f || Input.GetAxis("LS Horizontal") > 0.7f || Input.GetAxis("RS Horizontal") > 0.7f)
                {
                    StopAllCoroutines();

                    uiManager.AnimateAnswer(UIManager.AnswerPositions.Right);

                    if (currentAnswerScheme.Right)
                    {
                        StartCoroutine(ButtonPressed(true));

                    }
                    else
                    {
                        StartCoroutine(ButtonPressed(false));

                    }
                }
                else if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A) || Input.GetButton("X") || Input.GetAxis("Horizontal") < -0.7f || Input.GetAxis("LS Horizontal") < -0.7f || Input.GetAxis("RS Horizontal") < -0.7f)
                {
                    StopAllCoroutines();

                    uiManager.AnimateAnswer(UIManager.AnswerPositions.Left);

                    if (currentAnswerScheme.Left)
                    {
                        StartCoroutine(ButtonPressed(true));

                    }
                    else
                    {
                        StartCoroutine(ButtonPressed(false));
                    }
                }
            }
        }

        /// <summary>
        /// Scores one answer after a 0.2 s pause. timeToAnswer keeps growing during the wait, so
        /// the time judged includes the pause: a press at 1.4 s is evaluated at about 1.6 s.
        /// </summary>
        IEnumerator ButtonPressed(bool isCorrect)
        {
            yield return new WaitForSeconds(.2f);

            //Analyse the time and diculty level and discover which will be the next question.
            currentQuestion = DiscoverNextQuestion(timeToAnswer, isCorrect);
            // With no question found, the shown question and its answer scheme stay.
            if (currentQuestion != null)
            {
                // A new scheme is chosen before SetQuestion, because SetQuestion lays out the
                // answers from it.
                SetAnswerSchemeForNewQuestion();
                uiManager.SetQuestion(currentQuestion, currentAnswerScheme);
            }
            else
            {
                Debug.Log("Run out of questions..");
            }
            //Reset the time
            timeToAnswer = 0;

            // Settings keeps the highest level seen; unlike highScore, it is not reset when the
            // round ends in Update.
            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
            {
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
            }

            Debug.Log("Setted the questions!");
        }

        /// <summary>
        /// Adds one of eight step values to the level, chosen by time band and correctness, then
        /// clamps the level and returns the first question whose Difficulty equals it, or null.
        /// With an optimum time of 2.0 and a margin of 0.5, the bands are up to 1.5, above 1.5 to
        /// 2.0, above 2.0 to 2.5, and above 2.5 seconds.
        /// </summary>
        private Question DiscoverNextQuestion(float Time, bool IsCorrect)
        {
            // Band edges belong to the faster band: exactly 1.5 s counts as super quick in the
            // example above.
            if (Time <= Settings.OptimumSolveTime_RuntimeValue - Settings.OSTMargin_RuntimeValue)
            {
                Debug.Log("Super Quick!");
                if (IsCorrect)
                {
                    // With the field defaults in AppSettings, a correct super-quick answer at
                    // level 1 adds 97 to give 98, so the lookup below seeks Difficulty 98.
                    currentDificultyLevel += Settings.DificultyLevel1_RuntimeValue;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel2_RuntimeValue;
                }
            }
            else if (Time > Settings.OptimumSolveTime_RuntimeValue - Settings.OSTMargin_RuntimeValue && Time <= Settings.OptimumSolveTime_RuntimeValue)
            {
                Debug.Log("Quick!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel3_RuntimeValue;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel4_RuntimeValue;
                }
            }
            else if (Time > Settings.OptimumSolveTime_RuntimeValue && Time <= Settings.OptimumSolveTime_RuntimeValue + Settings.OSTMargin_RuntimeValue)
            {
                Debug.Log("Slow!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel5_RuntimeValue;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel6_RuntimeValue;
                }
            }
            else if (Time > Settings.OptimumSolveTime_RuntimeValue + Settings.OSTMargin_RuntimeValue)
            {
                Debug.Log("Really Slow!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel7_RuntimeValue;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel8_RuntimeValue;
                }
            }
            else
            {
                // Reached only when no band comparison holds, such as with a NaN time; the level
                // is left unchanged.
                Debug.Log("Something went off!");
            }

            // Any negative level becomes 1, while exactly 0 is kept. At level 1, a wrong quick
            // answer with the default step of -41 gives -40, which is reset to 1.
            if (currentDificultyLevel < 0)
            {
                currentDificultyLevel = 1;
                Debug.Log("Dificulty went below 0 setting difficulty level to 1.");
            }

            if(currentDificultyLevel > highScore)
            {
                highScore = currentDificultyLevel;
            }

            // List.Find returns the first match or null. Duplicate difficulties always give the
            // earliest question, and a level with no question makes ButtonPressed keep the current
            // one.
            return Settings.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel);
        }

        /// <summary>
        /// Marks exactly one direction as correct. All flags are cleared, then Random.Range with
        /// int bounds yields 0 to 3, which maps to up, down, right or left.
        /// </summary>
        private void SetAnswerSchemeForNewQuestion()
        {
            currentAnswerScheme.Up = false;
            currentAnswerScheme.Down = false;
            currentAnswerScheme.Left = false;
            currentAnswerScheme.Right = false;

            int answerSchematicSelection = Random.Range(0, 4);

            if (answerSchematicSelection == 0)
            {
                currentAnswerScheme.Up = true;
            }
            else if (answerSchematicSelection == 1)
            {
                currentAnswerScheme.Down = true;
            }
            else if (answerSchematicSelection == 2)
            {
                currentAnswerScheme.Right = true;
            }
            else
            {
                currentAnswerScheme.Left = true;
            }
        }

        /// <summary>
        /// Starts a round with the starting level's question and a fresh scheme, and zeroes both
        /// clocks; UIManager.OnPressPlay calls it after unlocking input.
        /// </summary>
        public void InitializeGame()
        {
            currentDificultyLevel = Settings.StartingDificultyLevel_RuntimeValue;
            // The starting level must match some question's Difficulty, because SetQuestion reads
            // the result directly.
            currentQuestion = Settings.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel);
            //Create a default answer scheme
            SetAnswerSchemeForNewQuestion();

            uiManager.SetQuestion(currentQuestion, currentAnswerScheme);
            currentDificultyLevel = Settings.StartingDificultyLevel_RuntimeValue;
            timeCounter = 0;
            timeToAnswer = 0;
        }


        /// <summary>
        /// One-hot record of which direction holds the correct answer; UIManager lays out the
        /// answers from it and Update scores input against it.
        /// </summary>
        public class AnswerScheme
        {
            public bool Up;
            public bool Down;
            public bool Right;
            public bool Left;
        }
    }
}
