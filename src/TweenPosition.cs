using UnityEngine;

/// <summary>
/// Moves its transform from beginPosition to endPosition over duration seconds each time it is
/// enabled, then switches itself off.
/// </summary>
public class TweenPosition : MonoBehaviour
{
    public Vector3 beginPosition;
    public Vector3 endPosition;
    [SerializeField] private float duration = 1f;

    private float elapsed;

    void OnEnable()
    {
        elapsed = 0f;
        transform.position = beginPosition;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.position = Vector3.Lerp(beginPosition, endPosition, duration > 0f ? elapsed / duration : 1f);
        if (elapsed >= duration)
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Jumps back to the start and stops.
    /// </summary>
    public void SetBeginStateImmediately()
    {
        transform.position = beginPosition;
        enabled = false;
    }
}
