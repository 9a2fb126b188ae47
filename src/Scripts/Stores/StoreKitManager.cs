/*
 * Declares an empty MonoBehaviour class with no behaviour yet.
 */
using UnityEngine;

public class StoreKitManager : MonoBehaviour {
}
