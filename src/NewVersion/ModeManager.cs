/*
 * Keeps the static CurrentMode in step with the mode menu. Its predefined canvas offers kind,
 * difficulty and turn-limit toggles, and its custom canvas offers difficulty, turn-limit and lives
 * sliders. UI events call the public setters. On the predefined side, CreatePredefType derives the
 * kind from difficulty and whether turns are limited, while the custom side keeps the kind Custom.
 * A MaxTurns of -1 means no turn limit, and Awake replaces CurrentMode with a fresh Mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NewVersion
{
    public class ModeManager : MonoBehaviour
    {
        [Header("Canvases")]
        [SerializeField]
        private GameObject PredefCanvas;

        [SerializeField]
        private GameObject CustomCanvas;

        [Header("Predefined"), Space(1)]
        [SerializeField]
        private Slider ModeKind;

        [SerializeField]
        private Slider SliderDiffKind;

        [SerializeField]
        private Slider SliderLimitKind;

        [Header("Custom"), Space(1)]
        [SerializeField]
        private Slider SliderDiff;

        [SerializeField]
        private Slider SliderLimit;

        [SerializeField]
        private Slider SliderLives;

        [Header("Texts"), Space(1)]
        [SerializeField]
        private Text LimitText;

        [SerializeField]
        private Text LivesText;

        public static Mode CurrentMode { get; private set; }

        private void Awake()
        {
            // Every wake starts from Mode defaults, with the custom sliders and labels at their
            // minimum.
            CurrentMode = new Mode();

            SliderLimit.value = SliderLimit.minValue;
            LimitText.text = SliderLimit.minValue.ToString();

            SliderLives.value = SliderLives.minValue;
            LivesText.text = SliderLives.minValue.ToString();

            PredefCanvas.gameObject.SetActive(true);
            CustomCanvas.gameObject.SetActive(false);
        }

        private void Start()
        {
            // The predefined canvas is shown first, so its controls give the turns: endless when
            // untouched.
            SetPreTurns();
        }

        public void SetMaxLive()
        {
            CurrentMode.MaxLives = (int)SliderLives.value;
            LivesText.text = SliderLives.value.ToString();
        }

        public void SetMaxTurns()
        {
            int val = (int)SliderLimit.value;
            // The slider value 9 becomes -1 and the label reads "No limit", while a value of 5
            // stays 5 and shows "5".
            val = val == 9 ? -1 : val;
            CurrentMode.MaxTurns = val;
            LimitText.text = val > 0 ? SliderLimit.value.ToString() : "No limit";
        }

        public void SetPreTurns()
        {
            // A toggle at 0 means endless (-1); any other value means a 30-turn limit.
            CurrentMode.MaxTurns = SliderLimitKind.value == 0 ? -1 : 30;
            CreatePredefType();
        }

        public void SetDiff()
        {
            // Custom reads its own difficulty slider, and only predefined kinds are re-derived, so
            // Custom is never overwritten here.
            Slider slider = CurrentMode.CurrentModeKind == global::ModeKind.Custom ? SliderDiff : SliderDiffKind;
            CurrentMode.CurrentDifficulty = slider.value == 0 ? Difficulty.Easy : Difficulty.Hard;

            if (CurrentMode.CurrentModeKind != global::ModeKind.Custom)
            {
                CreatePredefType();
            }
        }

        /// <summary>
        /// Sets the difficulty without re-deriving the kind.
        /// </summary>
        public void SetDifficulty(Difficulty difficulty)
        {
            CurrentMode.CurrentDifficulty = difficulty;
        }

        public void SetModeKind()
        {
            if (ModeKind.value == 0)
            {
                PredefCanvas.gameObject.SetActive(true);
                CustomCanvas.gameObject.SetActive(false);
                SetPreTurns();
                CurrentMode.MaxLives = 5;
                // Any non-Custom kind here makes the SetDiff call below read the predefined slider
                // and re-derive the actual kind.
                CurrentMode.CurrentModeKind = global::ModeKind.EasyLimited;
            }
            else
            {
                PredefCanvas.gameObject.SetActive(false);
                CustomCanvas.gameObject.SetActive(true);
                // Custom is set first so that SetDiff reads the custom difficulty slider and
                // leaves the kind alone.
                CurrentMode.CurrentModeKind = global::ModeKind.Custom;
                SetMaxLive();
                SetMaxTurns();
            }
            SetDiff();
        }

        /// <summary>
        /// For example, Hard with MaxTurns 30 gives HardLimited, and Easy with -1 gives EasyNLimit.
        /// </summary>
        private void CreatePredefType()
        {
            if (CurrentMode.CurrentDifficulty == Difficulty.Easy)
            {
                CurrentMode.CurrentModeKind = CurrentMode.MaxTurns == -1 ? global::ModeKind.EasyNLimit : global::ModeKind.EasyLimited;
            }
            else if (CurrentMode.CurrentDifficulty == Difficulty.Hard)
            {
                CurrentMode.CurrentModeKind = CurrentMode.MaxTurns == -1 ? global::ModeKind.HardNLimit : global::ModeKind.HardLimited;
            }

            Debug.Log(CurrentMode.CurrentModeKind);
        }
    }
}
