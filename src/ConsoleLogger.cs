/*
 * Sends an error message to the Unity console through Debug.LogError.
 */
using UnityEngine;

public class ConsoleLogger
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
