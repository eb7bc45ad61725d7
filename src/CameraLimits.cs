/*
 * Defines a rectangle of a given width and height centred on this object's position. It exposes
 * the rectangle as integer edges X0, Y0, X1 and Y1 and draws it as a green outline when selected.
 * Other code reaches it through a static instance set in Awake.
 */
using UnityEngine;

namespace Jalmeria
{
    public class CameraLimits : MonoBehaviour
    {
        /// <summary>
        /// Holds whichever instance ran Awake last; it is null before any instance has run Awake.
        /// </summary>
        private static CameraLimits instance;

        public static CameraLimits Instance 
        { 
            get 
            { 
                return instance; 
            }
        }
        public int width;
        public int height;

        void Awake()
        {
            instance = this;
        }


        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(new Vector3(X0, Y0), new Vector3(X1, Y0));
            Gizmos.DrawLine(new Vector3(X1, Y0), new Vector3(X1, Y1));
            Gizmos.DrawLine(new Vector3(X1, Y1), new Vector3(X0, Y1));
            Gizmos.DrawLine(new Vector3(X0, Y1), new Vector3(X0, Y0));
        }
        
        public int X0
        {
            get
            {
                // The position is truncated toward zero and half the size uses integer division: x
                // 10.7 with width 5 gives X0 8 and X1 12, a span of 4.
                return (int) transform.position.x - (width / 2);
            }
        }

        public int Y0
        {
            get
            {
                return (int) transform.position.y - (height / 2);
            }
        }

        public int X1
        {
            get
            {
                return (int) transform.position.x + (width / 2);
            }
        }

        public int Y1
        {
            get
            {
                return (int) transform.position.y + (height / 2);
            }
        }
    }
}
