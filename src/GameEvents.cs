/*
 * Type-keyed event hub: listeners register for one event class, and Raise synchronously calls
 * those registered for the event's exact runtime type. Each typed listener is wrapped in an
 * untyped delegate. delegateLookup maps the original delegate to that wrapper, so RemoveListener
 * can unhook the same wrapper.
 */
using System;
using System.Collections.Generic;

public class GameEvent {

}

public class Events
{
	private static Events instanceInternal = null;
	public static Events instance {
		get {
			if (instanceInternal == null) {
				instanceInternal = new Events();
			}
			
			return instanceInternal;
		}
	}
	
	public Events ()
	{
	}
	
	private delegate void EventDelegate (GameEvent e);
	public delegate void EventDelegate <T>(T e) where T : GameEvent;
	
	private Dictionary <System.Type, EventDelegate> delegates = new Dictionary <System.Type, EventDelegate>();
	private Dictionary <System.Delegate, EventDelegate> delegateLookup = new Dictionary <System.Delegate, EventDelegate>();
	
	public void AddListener<T> (EventDelegate<T> del) where T : GameEvent   // хук
	{
		// Adding the same delegate again is ignored, so it is never called twice for one Raise.
		if (delegateLookup.ContainsKey (del)){
			return;
		}
		
		EventDelegate internalDelegate = (GameEvent e) => del ((T)e);
		delegateLookup [del] = internalDelegate;
		
		EventDelegate tempDel;
		if (delegates.TryGetValue (typeof(T), out tempDel)){
			delegates [typeof(T)] = tempDel = (EventDelegate)Delegate.Combine (tempDel, internalDelegate);
		}
		else {
			delegates [typeof(T)] = internalDelegate;
		}
	}
	
	public void RemoveListener<T> (EventDelegate<T> del) where T : GameEvent // хук
	{
		EventDelegate internalDelegate;
		if (delegateLookup.TryGetValue (del, out internalDelegate)){
			EventDelegate tempDel;
			if (delegates.TryGetValue (typeof(T), out tempDel)){
				tempDel -= internalDelegate;
				// When the last listener is removed, the type entry is dropped entirely.
				if (tempDel == null){
					delegates.Remove (typeof(T));
				}
				else{
					delegates [typeof(T)] = tempDel;
				}
			}
			
			delegateLookup.Remove (del);
		}
	}
	
	public void Raise (GameEvent e) //вызов события
	{
		EventDelegate del;
		// The match is on exact type: a WorldEvents listener is not called for an EventPlayerDie.
		if (delegates.TryGetValue (e.GetType(), out del)){
			del(e);//вызов события
		}
	}
}
