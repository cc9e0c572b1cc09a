// Stand-in for the NGUI UI library: callback lists run by widgets (onClick, onChange, onFinished ...).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public class Parameter
	{
		public UnityEngine.Object obj;
		object mValue;
		public object value { get { return mValue ?? obj; } set { mValue = value; } }
	}

	Callback mCallback;
	MonoBehaviour mTarget;
	MethodInfo mMethod;
	Parameter[] mParameters;
	bool oneShot;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		for (Type t = target.GetType(); t != null && mMethod == null; t = t.BaseType)
			mMethod = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		// Throws at once when no method of that name is found on the type or its bases; NGUI's
		// EventDelegate logs an error instead and stays invalid.
		if (mMethod == null) throw new MissingMethodException(target.GetType().Name, methodName);
		mParameters = Array.ConvertAll(mMethod.GetParameters(), p => new Parameter());
	}

	public Parameter[] parameters { get { return mParameters; } }

	void Execute()
	{
		if (mCallback != null) mCallback();
		else if (mTarget != null)
			try { mMethod.Invoke(mMethod.IsStatic ? null : mTarget, Array.ConvertAll(mParameters, p => p.value)); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	bool Same(Callback call) { return mCallback != null && mCallback.Equals(call); }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}

	public static void Set(List<EventDelegate> list, Callback callback) { Set(list, new EventDelegate(callback)); }

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}

	public static void Add(List<EventDelegate> list, Callback callback) { Add(list, callback, false); }

	public static void Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (!list.Exists(d => d.Same(callback))) list.Add(new EventDelegate(callback) { oneShot = oneShot });
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, false); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list.Contains(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static void Remove(List<EventDelegate> list, Callback callback) { list.RemoveAll(d => d.Same(callback)); }
}
