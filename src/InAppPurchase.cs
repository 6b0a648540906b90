/*
 * Declares an empty menu screen with only a default constructor.
 */
using UnityEngine;

public class InAppPurchase : MenuBaseScreen {
	public InAppPurchase () {
    }
}
