// Stand-in for Unity's events (UnityEngine.Events).
using System;

namespace UnityEngine.Events;

public delegate void UnityAction();

[Serializable]
public class UnityEvent
{
    event UnityAction listeners;

    public void AddListener(UnityAction call) => listeners += call;

    /// <summary>
    /// Calls only listeners added by AddListener; Unity also calls persistent ones.
    /// </summary>
    public void Invoke() => listeners?.Invoke();
}
