using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a call on the next frame, through a hidden runner object that lives across scenes.
/// </summary>
public static class InvokeHelper
{
    class Runner : MonoBehaviour
    {
    }

    static Runner runner;

    static Runner getRunner()
    {
        if (runner == null)
        {
            GameObject go = new GameObject("InvokeHelper");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        return runner;
    }

    public static void InvokeNextFrame(Action<object> fn, object arg)
    {
        getRunner().StartCoroutine(nextFrame(() => fn(arg)));
    }

    public static void InvokeNextFrame(Action fn)
    {
        getRunner().StartCoroutine(nextFrame(fn));
    }

    static IEnumerator nextFrame(Action fn)
    {
        yield return null;
        fn();
    }
}
