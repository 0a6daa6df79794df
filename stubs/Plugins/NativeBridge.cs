// Plugin stand-in helper: a native SDK's message queue (answers reach the game's receivers on the next frame).
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class NativeBridge : MonoBehaviour
{
    private static NativeBridge runner;
    private static readonly List<Action> queue = new List<Action>();

    // Runs the action during the next frame, as a native callback would arrive.
    internal static void Later(Action action)
    {
        if (runner == null)
        {
            queue.Clear();
            GameObject go = new GameObject("NativeBridge");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            runner = go.AddComponent<NativeBridge>();
        }
        queue.Add(action);
    }

    // UnitySendMessage: the method by name on the object by name (arg null: no argument), dropped with a warning
    // when no such object exists.
    internal static void Send(string objectName, string method, string arg)
    {
        Later(delegate
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Debug.LogWarning("Native message " + method + " dropped: no object named " + objectName);
                return;
            }
            if (arg == null)
            {
                go.SendMessage(method);
            }
            else
            {
                go.SendMessage(method, arg);
            }
        });
    }

    private void Update()
    {
        Action[] due = queue.ToArray();
        queue.Clear();
        foreach (Action action in due)
        {
            action();
        }
    }
}
