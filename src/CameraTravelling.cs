/*
 * Fires the TriggerMotion trigger on this object's Animator when Space is pressed.
 */
using UnityEngine;

public class CameraTravelling : MonoBehaviour 
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GetComponent<Animator>().SetTrigger("TriggerMotion");
        }
    }
}
