/*
 * Main menu button handlers: quit, load a fixed save name, switch the visible submenu, or start a
 * new game by scene build index.
 */
using Jalmeria.Save;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Jalmeria.UI
{
    public class MainMenuController : MonoBehaviour
    {
        public GameObject activeMenu;

        public void ExitGame()
        {
            Application.Quit();
        }

        public void LoadGame()
        {
            SaveController.LoadGame("testSave");
        }

        /// <summary>
        /// activeMenu must already be assigned; the old menu is hidden before the new one is shown.
        /// </summary>
        public void SetActiveMenu(GameObject menu)
        {
            activeMenu.SetActive(false);
            activeMenu = menu;
            activeMenu.SetActive(true);
        }

        public void NewGame(int sceneIndex)
        {
            SceneManager.LoadScene(sceneIndex);
        }
    }
}
