/*
 * A component whose Awake is empty, so it adds no behaviour.
 */
using UnityEngine;

public class CloudInitializer : MonoBehaviour {
    void Awake() {
    }
}
