using System;
using UnityEngine;

/// <summary>
/// Keeps the last awoken instance as a static entry point and collects callbacks under a lock.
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
}
