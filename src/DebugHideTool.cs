/*
 * Deactivates its own GameObject, children included, as soon as Awake runs.
 */
using UnityEngine;

public class DebugHideTool : MonoBehaviour {
    void Awake() {
        gameObject.SetActive(false);
    }
}
