using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class FPSCount : MonoBehaviour
    {
        public Text text;

        private float deltaTime = 0.0f;

        // Update is called once per frame
        private void Update()
        {
            // Exponential moving average of unscaled frame time, moving 10% toward the latest
            // value each frame. At a steady 0.02 s per frame, the display settles at 50.
            deltaTime += (UnityEngine.Time.unscaledDeltaTime - deltaTime) * 0.1f;
            text.text = Mathf.RoundToInt(1.0f / deltaTime).ToString();
        }
    }
}
