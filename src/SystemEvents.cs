/*
 * Base type for system events, plus a language change event that carries no data.
 */
using UnityEngine;

public class SystemEvents : GameEvent {
	
	public SystemEvents () {
	}
	
}

//set language
public class EventSetLang : SystemEvents {
	
	public EventSetLang():base(){}
	
}
