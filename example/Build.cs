using System;
using UnityEngine;

/// <summary>What the game's scenes and prefabs would hold, made in code: objects get their fields set before they wake.</summary>
public static class Build
{
    public const int GroundLayer = 8, PlayerLayer = 10;

    /// <summary>A scene object with one component, woken (Awake, OnEnable) only after its fields are set.</summary>
    public static T Make<T>(string name, Action<T> set = null, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        T component = go.AddComponent<T>();
        set?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    public static CircleCollider2D Circle(GameObject go, float radius, bool trigger = false)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }
}
