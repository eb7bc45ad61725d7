/*
 * Wraps one row of GameObjects in a serializable struct, so a jagged GameObject[][] can be stored
 * as an array of rows, because Unity's serializer does not handle jagged arrays. The two static
 * methods convert between the forms. They copy the references row by row and keep each row's own
 * length.
 */
using UnityEngine;

[System.Serializable]
public struct GameObjectArray
{
    public GameObject[] values;

    public GameObject this[int i]
    {
        get
        {
            return values[i];
        }
        set
        {
            values[i] = value;
        }
    }

    public int Length
    {
        get
        {
            return values.Length;
        }
    }

    public static GameObjectArray[] RealArrayToFakeArray(GameObject[][] realArray)
    {
        GameObjectArray[] fakeArray = new GameObjectArray[realArray.Length];
        for (int i = 0; i < fakeArray.Length; i++)
        {
            // A default struct has null values, so the row array must be created before Length or
            // the indexer is used.
            fakeArray[i] = new GameObjectArray();
            fakeArray[i].values = new GameObject[realArray[i].Length];
            for (int j = 0; j < fakeArray[i].Length; j++)
            {
                fakeArray[i][j] = realArray[i][j];
            }
        }
        return fakeArray;
    }

    public static GameObject[][] FakeArrayToRealArray(GameObjectArray[] fakeArray)
    {
        GameObject[][] realArray = new GameObject[fakeArray.Length][];
        for (int i = 0; i < realArray.Length; i++)
        {
            realArray[i] = new GameObject[fakeArray[i].Length];
            for (int j = 0; j < realArray[i].Length; j++)
            {
                realArray[i][j] = fakeArray[i][j];
            }
        }
        return realArray;
    }
}
