/*
 * Runs the end-of-turn night animation with DOTween and triggers the game's turn change partway
 * through. StartAnimation builds parallel tweens for the sun button, both wheels and the moon,
 * plus a timing sequence that calls the village's next turn and later re-enables the button. Each
 * of these goes into tweenList so the TimeScale property can slow them together. When a storm is
 * given, a separate sequence starts it; this slows the listed tweens almost to a stop until the
 * storm's callback restores normal speed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Jalmeria.Storm;
using UnityEngine.SceneManagement;

namespace Jalmeria.UI
{
    /* This class handles each turn's ending animation.
     * - the sun dial moves until it reaches the night sky.
     * - the moon dial moves until it reaches the day sky.
     * - the big wheel rotates by 180°.
     * - the small wheel rotates by 360°.
     * - the turn count updates.
     * - a storm may be executed.
     * - Everything relating to the actual game state change happens then.
     */
    public class TurnComponent : MonoBehaviour
    {
        private static TurnComponent instance;

        public Button button;
        public Text turnCountText;
        public Image bigWheel, smallWheel, moon;
        public float nightDuration = 5f;
        public float sunButtonFirstMoveDuration = 1f;
        public float sunButtonPauseDuration = 1f;
        public float moonButtonMoveDuration = 4f;
        public float timeBeforeNextTurn = 4.75f;
        public float sunButtonRotationT0 = 0f;
        public float sunButtonRotationT1 = 90f;
        public float sunButtonRotationT2 = 360f;
        public float bigWheelRotationT0 = 0;
        public float bigWheelRotationT1 = 180f;
        public float smallWheelRotationT0 = 360f;
        public float smallWheelRotationT1 = 0f;
        public float moonRotationT0 = 90;
        public float moonRotationT1 = 450f;
        public float stormStartTime = 5.3f;
        public float timeScaleTweenDuration = 3f;
        /// <summary>
        /// Multiplier copied onto each tween in tweenList; 1 is normal speed.
        /// </summary>
        private float timeScale = 1f;

        private List<Tween> tweenList;
        private AbstractStorm storm;
        private List<Sprite> damagedBuildingIcons;
        private List<Sprite> destroyedBuildingIcons;
        public static TurnComponent Instance { get { return instance; } }

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            UpdateTurnCountText(0);
        }

        public void StartAnimation(AbstractStorm storm, List<Sprite> damagedBuildingIcons, List<Sprite> destroyedBuildingIcons)
        {
            this.storm = storm;
            this.damagedBuildingIcons = damagedBuildingIcons;
            this.destroyedBuildingIcons = destroyedBuildingIcons;

            // A new list is made for each night, so TimeScale and TogglePause only reach this
            // night's tweens.
            tweenList = new List<Tween>();


            MainCamera.Instance.StartNight();

            // The button stays disabled until AnimationEnded re-enables it at the end of the
            // night.
            button.enabled = false;

            // With the defaults, 5 - 1 - 1 leaves 3 seconds for the sun's second move.
            float sunButtonSecondMoveDuration = nightDuration - sunButtonFirstMoveDuration - sunButtonPauseDuration;

            Sequence sequence = DOTween.Sequence();
            sequence.Append(button.transform.DOLocalRotate(new Vector3(0, 0, sunButtonRotationT1), sunButtonFirstMoveDuration, RotateMode.FastBeyond360)
                .ChangeStartValue(new Vector3(0, 0, sunButtonRotationT0)).SetEase(Ease.Linear));
            // The turn label jumps to the next number right after the first sun move, ahead of the
            // real turn change at timeBeforeNextTurn.
            sequence.AppendCallback(UpdateTurnCountTextInAdvance);
            sequence.AppendInterval(sunButtonPauseDuration);
            sequence.Append(button.transform.DOLocalRotate(new Vector3(0, 0, sunButtonRotationT2), sunButtonSecondMoveDuration, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear));
            // Easing the whole sequence bends its overall timing on top of the linear ease of each
            // step.
            sequence.SetEase(Ease.InOutSine);

            tweenList.Add(sequence);

            tweenList.Add(bigWheel.transform.DOLocalRotate(new Vector3(0, 0, bigWheelRotationT1), nightDuration, RotateMode.FastBeyond360)
                .ChangeStartValue(new Vector3(0, 0, bigWheelRotationT0)).SetEase(Ease.InOutSine));

            tweenList.Add(smallWheel.transform.DOLocalRotate(new Vector3(0, 0, smallWheelRotationT1), nightDuration, RotateMode.FastBeyond360)
                .ChangeStartValue(new Vector3(0, 0, smallWheelRotationT0)).SetEase(Ease.InOutSine));

            // Going from 90 to 450 degrees is one full turn. It takes 4 seconds by default, so it
            // ends before the 5-second night does.
            tweenList.Add(moon.transform.DOLocalRotate(new Vector3(0, 0, moonRotationT1), moonButtonMoveDuration, RotateMode.FastBeyond360)
                .ChangeStartValue(new Vector3(0, 0, moonRotationT0)).SetEase(Ease.InOutSine));

            Sequence turnSequence = DOTween.Sequence();
            turnSequence.AppendInterval(timeBeforeNextTurn);
            turnSequence.AppendCallback(PerformNextTurn);
            // With the defaults the turn advances at 4.75 s and the button comes back at 5 s.
            turnSequence.AppendInterval(nightDuration - timeBeforeNextTurn);
            turnSequence.AppendCallback(AnimationEnded);

            tweenList.Add(turnSequence);

            // This sequence is not put in tweenList, so TimeScale changes do not delay it. With
            // the defaults it fires at 5.3 s, after AnimationEnded.
            if (this.storm != null)
            {
                Sequence stormSequence = DOTween.Sequence();
                stormSequence.AppendInterval(stormStartTime);
                stormSequence.AppendCallback(StartStorm);
            }
        }

        private void StartStorm()
        {
            // Ramps the listed tweens down to 3% speed over timeScaleTweenDuration. The storm
            // receives ResumeNormalTimeScale as its callback, which ramps them back to 1.
            TweenTimeScale(0.03f, timeScaleTweenDuration);
            storm.Execute(ResumeNormalTimeScale, damagedBuildingIcons, destroyedBuildingIcons);
        }

        private void TogglePause()
        {
            foreach (Tween tween in tweenList)
            {
                tween.TogglePause();
            }
        }

        /// <summary>
        /// Setting it writes the value to every tween in tweenList, so StartAnimation must have run
        /// first.
        /// </summary>
        private float TimeScale
        {
            get
            {
                return timeScale;
            }

            set
            {
                timeScale = value;
                foreach (Tween tween in tweenList)
                {
                    tween.timeScale = timeScale;
                }
            }
        }

        private void TweenTimeScale(float endValue, float duration)
        {
            // The tween created here is not in tweenList, so it runs at normal speed while it
            // changes the others.
            DOTween.To(() => TimeScale, x => TimeScale = x, endValue, duration).SetEase(Ease.InOutCubic);
        }

        private void ResumeNormalTimeScale()
        {
            TweenTimeScale(1, timeScaleTweenDuration);
        }

        private void PerformNextTurn()
        {
            Village.Village.Instance.PerformNextTurn();
        }

        private void AnimationEnded()
        {
            button.enabled = true;
        }

        private void UpdateTurnCountTextInAdvance()
        {
            UpdateTurnCountText(1);
        }

        private void UpdateTurnCountText(int turnOffset = 0)
        {
            // Turn is stored from 0 but displayed from 1; turnOffset = 1 previews the coming turn.
            turnCountText.text = (Level.Instance.turn + 1 + turnOffset).ToString();
        }
    }
}
