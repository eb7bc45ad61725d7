// Replacement for the rebindable-input library (RebindableInput): asks UnityEngine.Input about the
// key bound to a name in RebindableData.
using UnityEngine;

public static class RebindableInput
{
    public static bool GetKey(string inputName)
    {
        return Input.GetKey(GetBoundKey(inputName));
    }

    public static bool GetKeyDown(string inputName)
    {
        return Input.GetKeyDown(GetBoundKey(inputName));
    }

    public static bool GetKeyUp(string inputName)
    {
        return Input.GetKeyUp(GetBoundKey(inputName));
    }

    private static KeyCode GetBoundKey(string inputName)
    {
        foreach (RebindableKey key in RebindableData.Instance.GetCurrentKeys())
        {
            if (key.inputName == inputName)
            {
                return key.input;
            }
        }
        throw new System.ArgumentException("No rebindable key named " + inputName);
    }
}
