/*
 * Base type for ad events, plus a banner error event that carries no data.
 */
using UnityEngine;

public class GFEvents : GameEvent {
	// ads events

	public GFEvents () {
	}
	
}

///events from ads show error
public class EventsBannerError:GFEvents{
	
	public EventsBannerError():base(){}
	
}
