/*
 * Declares a Unity MonoBehaviour component that has no members.
 */
using UnityEngine;

public class StoreKitGUIManager : MonoBehaviour {
}
