/*
 * Connects the menu and game-screen UI to GameManager and the shared AppSettings. Dropdowns write
 * runtime settings, and buttons start a round or import and export question and settings files
 * through CSVImporter. SetQuestion shows a question by shuffling its wrong answers, resetting all
 * four answer elements and anchoring the correct answer at the side the scheme marks, while
 * recording which Text sits at each side. AnimateAnswer reads those records back to colour, hide
 * and sound the chosen answer, so SetQuestion must have run first. GameManager and SoundManager
 * are taken from the same GameObject in Awake.
 */
using DoozyUI;
using MathMVP.Data;
using MathMVP.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MathMVP.Managers
{

    public class UIManager : MonoBehaviour
    {
        private GameManager gameManager;
        private SoundManager soundManager;

        public AppSettings Settings;
        public Text AnswerCorrect, AnswerWrong1, AnswerWrong2, AnswerWrong3, ScoreText;
        public Dropdown LenghtDropdown, OstDropdown;

        public Text QuestionText;
        /// <summary>
        /// Records which answer Text sits at each side. SetQuestion sets them and AnimateAnswer
        /// reads them; they are null until the first question is shown.
        /// </summary>
        private Text topElement, leftElement, rightElement, bottomElement;

        public enum AnswerPositions { Top, Bottom, Right, Left }

        private void Awake()
        {
            // Both components must be on this GameObject; otherwise GetComponent leaves the field
            // null.
            gameManager = gameObject.GetComponent<GameManager>();
            soundManager = gameObject.GetComponent<SoundManager>();
            
        }

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {

        }

        /// <summary>
        /// Only starts the clocks; input still waits for GameManager.Locked to be cleared.
        /// </summary>
        public void OnStartAnimationFinished()
        {
            gameManager.Started = true;
        }

        /// <summary>
        /// DropdownName selects which setting to write; any other name changes nothing.
        /// </summary>
        public void OnDropboxValueChange(string DropdownName)
        {
            if (DropdownName == "OST")
            {
                // Steps of 0.25 s from 1.75: index 0 gives 1.75 s and index 3 gives 2.5 s.
                Settings.OptimumSolveTime_RuntimeValue = 1.75f + 0.25f * OstDropdown.value;
            }
            else if (DropdownName == "GameLenght")
            {
                // Steps of one minute from 60 s: index 0 gives 60 and index 2 gives 180, compared
                // with GameManager's round clock.
                Settings.GameLenght_RuntimeValue = 60 + 60 * LenghtDropdown.value;
            }
        }

        public void OnSelectedAnswer()
        {

        }

        /// <summary>
        /// Input and clocks are enabled here, and InitializeGame in the same call shows the first
        /// question and zeroes both clocks, so no frame runs with input unlocked before the side
        /// references exist.
        /// </summary>
        public void OnPressPlay()
        {
            gameManager.Locked = false;
            gameManager.Started = true;
            gameManager.InitializeGame();
        }

        public void OnClickUploadData()
        {
            // The panel returns an array that is empty when nothing is picked. Only the first path
            // is used, and it is converted to an absolute file URI before import.
            var path = SFB.StandaloneFileBrowser.OpenFilePanel(string.Empty, string.Empty, "csv", false);
            if (path.Length > 0)
            {
                CSVImporter.ImportQuestions(new System.Uri(path[0]).AbsoluteUri, ',', Settings);
            }
            else
            {
                Debug.Log("Unable to open file");
            }

        }

        public void OnClickUploadSettings()
        {
            // Same flow as the question upload, but the file goes to the settings importer.
            var path = SFB.StandaloneFileBrowser.OpenFilePanel(string.Empty, string.Empty, "csv", false);
            if (path.Length > 0)
            {
                CSVImporter.ImportConfig(new System.Uri(path[0]).AbsoluteUri, ',', Settings);
            }
            else
            {
                Debug.Log("Unable to open file");
            }

        }

        public void OnClickDownloadData()
        {
            // SaveFilePanel returns a single path, empty when cancelled. Unlike the uploads, it is
            // passed on as a plain path rather than a URI.
            var path = SFB.StandaloneFileBrowser.SaveFilePanel(string.Empty, string.Empty, "Questions", "csv");
            if (path.Length > 0)
            {
                CSVImporter.SaveQuestions(',', Settings.LoadedQuestions, path);
            }
            else
            {
                Debug.Log("Unable to open file");
            }

        }

        /// <summary>
        /// Resolves the chosen side to the Text that SetQuestion placed there, then compares that
        /// text with the three wrong answers' texts. A match turns it red, hides its parent element
        /// and plays the negative sound; anything else is treated as the correct answer.
        /// </summary>
        public void AnimateAnswer(AnswerPositions Position)
        {
            string answerAnimatedText;
            if (Position == AnswerPositions.Top)
            {
                answerAnimatedText = topElement.text;
            }
            else if (Position == AnswerPositions.Bottom)
            {
                answerAnimatedText = bottomElement.text;
            }
            else if (Position == AnswerPositions.Right)
            {
                answerAnimatedText = rightElement.text;
            }
            else
            {
                answerAnimatedText = leftElement.text;
            }

            // Matching is by displayed string. If the correct value prints the same as a wrong
            // one, this feedback shows it as wrong, while GameManager scores by scheme.
            if (answerAnimatedText == AnswerWrong1.text)
            {
                AnswerWrong1.color = Color.red;
                AnswerWrong1.transform.parent.GetComponent<UIElement>().Hide(false);
                soundManager.PlayNegativeSound();
            }
            else if (answerAnimatedText == AnswerWrong2.text)
            {
                AnswerWrong2.color = Color.red;
                AnswerWrong2.transform.parent.GetComponent<UIElement>().Hide(false);
                soundManager.PlayNegativeSound();
            }
            else if (answerAnimatedText == AnswerWrong3.text)
            {
                AnswerWrong3.color = Color.red;
                AnswerWrong3.transform.parent.GetComponent<UIElement>().Hide(false);
                soundManager.PlayNegativeSound();
            }
            else
            {
                AnswerCorrect.color = Color.green;
                AnswerCorrect.transform.parent.GetComponent<UIElement>().Hide(false);
                soundManager.PlayPositiveSound();
            }
        }

        /// <summary>
        /// Question must not be null and needs at least three wrong answers, since indexes 0 to 2
        /// are read.
        /// </summary>
        public void SetQuestion(Question Question, GameManager.AnswerScheme Scheme)
        {
            QuestionText.text = Question.QuestionText;
            // In-place Fisher–Yates shuffle: each slot t swaps with a random slot from t to the
            // end, because int Random.Range excludes the upper bound. It reorders the array held
            // by the question in the list, and with more than three wrong answers only the first
            // three after shuffling are shown.
            for (int t = 0; t < Question.WrongAnswer.Length - 1; t++)
            {
                float tmp = Question.WrongAnswer[t];
                int r = Random.Range(t, Question.WrongAnswer.Length);
                Question.WrongAnswer[t] = Question.WrongAnswer[r];
                Question.WrongAnswer[r] = tmp;
            }

            AnswerCorrect.text = Question.CorrectAnswer.ToString();
            AnswerWrong1.text = Question.WrongAnswer[0].ToString();
            AnswerWrong3.text = Question.WrongAnswer[1].ToString();
            AnswerWrong2.text = Question.WrongAnswer[2].ToString();


            // All four colours go back to one shared default, clearing the red or green that
            // AnimateAnswer set on the last answer.
            AnswerCorrect.color = new Color(238f / 255f, 212f / 255f, 0f);
            AnswerWrong1.color = new Color(238f / 255f, 212f / 255f, 0f);
            AnswerWrong2.color = new Color(238f / 255f, 212f / 255f, 0f);
            AnswerWrong3.color = new Color(238f / 255f, 212f / 255f, 0f);

            // Every answer's parent gets the same (1000, 1000) offset from its anchor before it is
            // re-anchored below.
            AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, 1000);
            AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, 1000);
            AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, 1000);
            AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, 1000);

            // Each parent is hidden and then shown again, so the one AnimateAnswer hid is shown
            // again along with the rest.
            AnswerCorrect.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong1.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong2.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong3.transform.parent.GetComponent<UIElement>().Hide(true);

            AnswerCorrect.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong1.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong2.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong3.transform.parent.GetComponent<UIElement>().Show(true);

            // Anchor min and max are set to the same point, pinning each answer to one of four
            // spots: top (0.496, 0.917), bottom (0.496, 0.122), right (0.848, 0.5) or left (0.114,
            // 0.5). The correct answer takes the scheme's side, the wrong ones fill the rest, and
            // each branch records which Text sits where.
            if (Scheme.Up)
            {
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.9171852f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.9171852f);
                topElement = AnswerCorrect;

                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.8483889f, 0.5f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.8483889f, 0.5f);
                rightElement = AnswerWrong1;

                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.114f, 0.5f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.114f, 0.5f);
                leftElement = AnswerWrong2;

                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.1224074f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.1224074f);
                bottomElement = AnswerWrong3;

            }
            // These are separate ifs, not else-ifs. A scheme with several flags would apply each
            // layout in turn with the last one winning, and a scheme with none would keep the
            // previous layout and side references; GameManager's scheme always has exactly one
            // flag.
            if (Scheme.Down)
            {
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.1224074f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.1224074f);
                bottomElement = AnswerCorrect;

                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.9171852f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.9171852f);
                topElement = AnswerWrong1;

                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.8483889f, 0.5f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.8483889f, 0.5f);
                rightElement = AnswerWrong3;

                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.114f, 0.5f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.114f, 0.5f);
                leftElement = AnswerWrong2;

            }
            // AnswerWrong1 takes the top and AnswerWrong3 the bottom, leaving the left to
            // AnswerWrong2.
            if (Scheme.Right)
            {
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.8483889f, 0.5f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.8483889f, 0.5f);
                rightElement = AnswerCorrect;

                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.9171852f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.9171852f);
                topElement = AnswerWrong1;

                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.1224074f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.1224074f);
                bottomElement = AnswerWrong3;

                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.114f, 0.5f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.114f, 0.5f);
                leftElement = AnswerWrong2;
            }
            // This is the only layout where AnswerWrong2 moves to the bottom, since the left side
            // goes to the correct answer.
            if (Scheme.Left)
            {
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.114f, 0.5f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.114f, 0.5f);
                leftElement = AnswerCorrect;

                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.9171852f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.9171852f);
                topElement = AnswerWrong1;

                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.8483889f, 0.5f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.8483889f, 0.5f);
                rightElement = AnswerWrong3;

                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.1224074f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.1224074f);
                bottomElement = AnswerWrong2;

            }
        }
    }
}
