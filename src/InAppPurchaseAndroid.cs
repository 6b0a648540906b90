/*
 * Declares no members; all behaviour comes from MenuBaseScreen.
 */
using UnityEngine;

public class InAppPurchaseAndroid : MenuBaseScreen {
	

}
