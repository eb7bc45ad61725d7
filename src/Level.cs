using Jalmeria.Map;
using Jalmeria.Storm;
using Jalmeria.UI.Dialog;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Jalmeria
{
    /// <summary>
    /// Singleton Class. Manage really high level things, like level restarting, exiting...
    /// This is also the game loop
    /// </summary>
    public abstract class Level : MonoBehaviour
    {
        private static Level instance;

        /// <summary>
        /// Debug enabled if true
        /// </summary>
        public bool debug;
        /// <summary>
        /// Villagers are immortals (not used anymore but always referenced)
        /// </summary>
        public bool godMode;
        /// <summary>
        /// Unlock everything
        /// </summary>
        public bool unlockAll;
        /// <summary>
        /// TimeOfDay never becomes night
        /// </summary>
        public bool noNight;

        /// <summary>
        /// The number of the current turn
        /// </summary>
        public int turn;


        public UnityEvent levelStartEvent;

        public UnityEvent debugStartEvent;

        /// <summary>
        /// Return the storm of the current turn
        /// </summary>
        /// <returns></returns>
        public abstract AbstractStorm GetStorm();
        /// <summary>
        /// Manage the level involved events that happen at each new turn
        /// </summary>
        public abstract void PerformNewTurnEvent();

        /// <summary>
        /// Singleton property
        /// </summary>
        public static Level Instance
        {
            get
            {
                return instance;
            }
        }

	    /// <summary>
	    /// The last Level to wake becomes Instance; subclasses must call base.Awake.
	    /// </summary>
	    protected virtual void Awake ()
        {
            instance = this;
        }

        /// <summary>
        /// Exit the game
        /// </summary>
        public void ExitGame()
        {
            Application.Quit();
        }

        /// <summary>
        /// Exit the level while warning the player about the save
        /// </summary>
        public void ReturnToMainMenu()
        {
            // Only asks for confirmation when villagers are alive, since otherwise nothing is lost
            // by leaving.
            if (Village.Village.Instance.Villagers.Count > 0)
            {
                // Null cancel action: declining just closes the dialog.
                DialogManager.Instance.confirmDialog.Open("QuitWithoutSavingMessage", ReallyReturnToMainMenu, null);
            }
            else
            {
                ReallyReturnToMainMenu();
            }
        }

        /// <summary>
        /// Exit the level
        /// </summary>
        private void ReallyReturnToMainMenu()
        {
            // Build index 0 is taken to be the main menu.
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Restart the level
        /// </summary>
        public void RestartLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        /// <summary>
        /// Go to next level
        /// </summary>
        public void NextLevel()
        {
            // Loads the next build index; the last level has none, so the scene order in the build
            // sets level order.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }
}
