/*
 * Declares an empty menu screen type that adds nothing to MenuBaseScreen.
 */
using UnityEngine;

public class AmazonIAPManager : MenuBaseScreen {
}
