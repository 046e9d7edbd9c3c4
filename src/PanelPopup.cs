using System;
using UnityEngine;

/// <summary>
/// A popup: its hide lasts fadeDuration before the popup is switched off, and can be cancelled
/// meanwhile.
/// </summary>
public class PanelPopup : PanelBase
{
    [SerializeField] protected float fadeDuration = 0.3f;

    protected bool isHiding;
    protected Action OnHideEnd;

    private int hideCount;

    public bool IsHiding
    {
        get { return isHiding; }
    }

    protected override void Hide()
    {
        if (isHiding || !IsShown)
        {
            return;
        }
        isHiding = true;
        int hide = ++hideCount;
        Scheduler.Instance.CallMethodWithDelay(this, () =>
        {
            if (hide == hideCount)
            {
                EndHide();
            }
        }, fadeDuration);
    }

    /// <summary>
    /// Stops a hide in progress, so the popup stays on screen.
    /// </summary>
    protected void CancelHide()
    {
        hideCount++;
        isHiding = false;
    }

    private void EndHide()
    {
        isHiding = false;
        base.Hide();
        if (OnHideEnd != null)
        {
            OnHideEnd();
        }
    }
}
