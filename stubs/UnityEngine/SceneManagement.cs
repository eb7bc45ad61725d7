// Stand-in for the Unity engine (UnityEngine.SceneManagement): the scene the host built, loaded by build index.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int index;

        internal Scene(int index)
        {
            this.index = index;
        }

        public int buildIndex
        {
            get { return index; }
        }

        // The scene's roots, without those kept by DontDestroyOnLoad (they are in a scene of their own).
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = Engine.roots.FindAll(g => !g.destroyed && !g.dontDestroy);
            return list.ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeScene);
        }

        // Takes effect at the end of the frame (at once outside a frame).
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }
    }
}
