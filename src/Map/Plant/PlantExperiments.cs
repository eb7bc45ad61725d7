/*
 * Advances the turn from a UI button: it increments the level turn, runs PlantUtil's turn
 * processing and shows the new turn number. Autoplay repeats this on a timer by rescheduling
 * itself by method name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.Map.Plant {
    public class PlantExperiments : MonoBehaviour {

        public static PlantExperiments instance;
        public LevelMap levelMap;
        public float autoplayDelay;

        private void Awake() {
            // The last instance to run Awake becomes the static instance.
            instance = this;
        }

	    public void NextTurn() {
			Level.Instance.turn++;
			GetComponent<Button>().interactable = false;
            PlantUtil.ProcessNewTurn(levelMap);
            GetComponentInChildren<Text>().text = "Turn: " + Level.Instance.turn;
            GetComponent<Button>().interactable = true;
        }

        public void Autoplay() {
            // Schedules the first automatic turn; each later turn is scheduled by NextTurnAutoplay
            // after it runs.
            Invoke("NextTurnAutoplay", autoplayDelay);
        }

        private void NextTurnAutoplay() {
            NextTurn();
            Invoke("NextTurnAutoplay", autoplayDelay);
        }
    }
}
