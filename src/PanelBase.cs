using UnityEngine;

/// <summary>
/// Base of every screen and popup. A shown panel lives under the active parent, a hidden one under
/// the inactive parent, which keeps it switched off.
/// </summary>
public class PanelBase : MonoBehaviour
{
    private Transform activeParent;
    private Transform inactiveParent;

    public RectTransform Rect
    {
        get { return transform as RectTransform; }
    }

    public Transform Transform
    {
        get { return transform; }
    }

    /// <summary>
    /// Whether the panel is on screen.
    /// </summary>
    public bool IsShown
    {
        get { return transform.parent == activeParent; }
    }

    /// <summary>
    /// Called once, when UIManager creates the panel.
    /// </summary>
    public virtual void Initialize(Transform active, Transform inactive)
    {
        activeParent = active;
        inactiveParent = inactive;
        transform.SetParent(inactive, false);
    }

    /// <summary>
    /// Called on each opening, before Show.
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// Called on each closing, before Hide.
    /// </summary>
    public virtual void Finish()
    {
    }

    protected virtual void Show()
    {
        transform.SetParent(activeParent, false);
        transform.SetAsLastSibling();
    }

    protected virtual void Hide()
    {
        transform.SetParent(inactiveParent, false);
    }

    public void Open()
    {
        Init();
        Show();
    }

    public void Close()
    {
        Finish();
        Hide();
    }
}
