// Stand-in for NGUI's EventDelegate: a list entry that calls back a method (onChange, onClick, onFinished lists).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	// adds the callback to the list unless it is there already
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].mCallback == callback) return list[i];
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
		}
	}
}
