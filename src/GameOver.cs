/*
 * When enabled, fills the message with the localized all-villagers-dead text, putting the current
 * turn in place of %value%, and deactivates every object listed in toHideOnGameOver.
 */
using Jalmeria.Localization;
using Jalmeria.Recipe;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria
{
    public class GameOver : MonoBehaviour
    {
        public Text messageText;

        public GameObject[] toHideOnGameOver;

        private void OnEnable()
        {
            messageText.text = LocalizationManager.Instance.GetTranslation("GameLostAllVillagersDead").Replace("%value%", Level.Instance.turn.ToString());
            foreach (GameObject g in toHideOnGameOver)
            {
                g.SetActive(false);
            }
        }
    }
}
