// Stand-in for NGUI's EventDelegate: a list entry that runs a parameterless callback.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    // Makes the list hold only this callback.
    public static void Set(List<EventDelegate> list, Callback call)
    {
        list.Clear();
        list.Add(new EventDelegate(call));
    }

    // Adds the callback unless the list already has it.
    public static void Add(List<EventDelegate> list, Callback call)
    {
        foreach (EventDelegate d in list)
            if (d.callback == call) return;
        list.Add(new EventDelegate(call));
    }

    // Runs the callbacks in order; a callback may change the list meanwhile.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
            if (d.callback != null) d.callback();
    }
}
