/*
 * A List<T> that logs each add and remove as a RepeaterEvent in Events. These methods hide the
 * List members rather than override them, so calls made through a List<T> reference are not
 * logged.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public enum RepeaterOperation
{
    ADD,
    REMOVE,
    CLEAR
}

[Serializable]
public struct RepeaterEvent
{
    public RepeaterOperation op;
    public int index;
}

[Serializable]
public class EventedList<T> : List<T>
{
    public List<RepeaterEvent> Events;
    public EventedList()
    {
        Events = new List<RepeaterEvent>();
    }

    public void Add(T obj)
    {
        // Count is read before base.Add, so it equals the new item's index.
        Events.Add(new RepeaterEvent { op = RepeaterOperation.ADD, index = this.Count });
        base.Add(obj);
    }

    public void RemoveAt(int index)
    {
        Events.Add(new RepeaterEvent { op = RepeaterOperation.REMOVE, index = index });
        base.RemoveAt(index);
    }

    public void Remove(T toRemove)
    {
        int index = base.IndexOf(toRemove);
        // IndexOf runs before removal because the position is gone afterwards. An item that is not
        // found is logged with index -1.
        Events.Add(new RepeaterEvent { op = RepeaterOperation.REMOVE, index = index });
        base.Remove(toRemove);
    }
}
