using System;
using UnityEngine;

/// <summary>
/// Keeps the last awoken instance as a static entry point, collects callbacks under a lock and runs
/// them in Update.
/// </summary>
public class InvokePump : MonoBehaviour
{
    private static InvokePump _instance;
    private Action _callbacks;
    private object _lock = new object();

    public static InvokePump Instance => _instance;

    private void Awake()
    {
        _instance = this;
    }

    public void Invoke(Action callback)
    {
        lock (_lock)
        {
            _callbacks += callback;
        }
    }

    private void Update()
    {
        Action callbacks;
        lock (_lock)
        {
            callbacks = _callbacks;
            _callbacks = null;
        }
        if (callbacks != null) callbacks();
    }
}
