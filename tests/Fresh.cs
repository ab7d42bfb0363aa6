using System;
using UnityEngine;
using Xunit;

// The game and the stand-in keep static state (GameManager.instance, the scene), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene and a first run.</summary>
public abstract class Fresh
{
    protected Fresh()
    {
        Engine.Reset();
        GameManager.instance = null;
        PlayerPrefs.DeleteAll();
        AudioSource.heard.Clear();
        CFX_Demo_RotateCamera.rotating = true;
    }

    /// <summary>Puts an object holding T into the scene, its fields set before it wakes, as the editor does.</summary>
    protected static T Add<T>(Action<T> setup = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }
}
