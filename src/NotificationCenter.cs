/*
 * Delivers named messages to registered components through Unity's SendMessage. The lazily created
 * singleton keeps a Hashtable that maps each name to a list of observers. Posting a name calls the
 * method of that name on every live observer and passes the Notification object along. Observers
 * that have been destroyed are dropped from the list during a post.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NotificationCenter : MonoBehaviour {

	private static NotificationCenter m_instance;
	private Hashtable notifications = new Hashtable();

	public static NotificationCenter Instance {
		get {
			// Unity's bool conversion is false for a destroyed object as well as null, so a
			// destroyed center is replaced by a new GameObject.
			if (!m_instance) {
				GameObject go = new GameObject ("Default Notification Center");
				m_instance = go.AddComponent<NotificationCenter> ();
			}
			return m_instance;
		}
	}

	public void AddObserver( Component observer, string name ) {
		AddObserver (observer, name, null);
	}

	public void AddObserver( Component observer, string name, Component sender ) {
		if (string.IsNullOrEmpty (name)) {
			return;
		}
		// The first observer for a name creates that name's list, and the Contains check keeps one
		// entry per observer.
		if (notifications [name] == null) {
			notifications [name] = new List<Component>();
		}
		List<Component> o = (List<Component>)notifications [name];
		if (!o.Contains (observer)) {
			o.Add (observer);
		}
	}

	public void RemoveObserver( Component observer, string name ) {
		List<Component> o = (List<Component>)notifications[name];
		if (o != null) {
			if( o.Contains(observer) )
				o.Remove (observer);
			// The name is removed once its list is empty, so a later post for that name returns at
			// the null check.
			if (o.Count == 0) {
				notifications.Remove (name);
			}
		}
	}

	public void PostNotification( Component aSender, string aName ) {
		PostNotification( aSender, aName, null );
	}

	public void PostNotification( Component aSender, string aName, Hashtable aData ) {
		PostNotification (new Notification(aSender, aName, aData));
	}

	public void PostNotification( Notification aNotification ) {
		if (string.IsNullOrEmpty (aNotification.name)) {
			return;
		}
		List<Component> o = (List<Component>)notifications [aNotification.name];
		if (o == null) {
			return;
		}
		List<Component> notFoundComponents = new List<Component> ();
		foreach( Component component in new List<Component>( o ) ) {
			// A destroyed component tests false here. It is collected and removed from the list
			// after the loop, which runs over a copy so handlers may add or remove observers.
			if( !component ) {
				notFoundComponents.Add( component );
				continue;
			}
			component.SendMessage(aNotification.name, aNotification, SendMessageOptions.DontRequireReceiver);
		}
		foreach( Component component in notFoundComponents ) {
			o.Remove( component );
		}
	}
}
