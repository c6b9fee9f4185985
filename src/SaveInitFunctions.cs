/*
 * Generic loader that reads a whole text file and deserializes it as JSON with Unity's
 * JsonUtility.
 */
using UnityEngine;
using System.IO;
using TMPro;

public static class SaveInitFunctions
{
    public static T LoadT<T>(string destination)
    {
        // If the file does not exist, the result stays default(T), which is null for class types.
        T t = default(T);
        if (File.Exists(destination))
        {
            string content = File.ReadAllText(destination);
            t = JsonUtility.FromJson<T>(content);
        }
        return t;
    }
}
