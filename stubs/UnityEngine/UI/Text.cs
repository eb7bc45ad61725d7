// Stand-in for the Unity engine (UnityEngine.UI.Text): keeps its text (null is kept as empty, as Unity does); draws nothing.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string shownText = "";

        public string text
        {
            get { return shownText; }
            set { shownText = value ?? ""; }
        }
    }
}
