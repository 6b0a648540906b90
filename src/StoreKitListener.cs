/*
 * An empty subclass that only inherits MenuBaseScreen behaviour.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class StoreKitListener : MenuBaseScreen
{
}
