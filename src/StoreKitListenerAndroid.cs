/*
 * Declares no members and inherits everything from MenuBaseScreen.
 */
using UnityEngine;

public class StoreKitListenerAndroid : MenuBaseScreen {
	

}
