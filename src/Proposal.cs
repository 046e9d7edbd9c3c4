using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One offer row of the result screen: its type, its button, an optional close button and its
/// label.
/// </summary>
public class Proposal : MonoBehaviour
{
    private const float HIDE_DURATION = 0.3f;

    [SerializeField] private ProposalMenuType type;
    [SerializeField] private Button button;
    [SerializeField] private Button closeButton;
    [SerializeField] private TextMeshProUGUI label;

    private Tween showTween;

    public ProposalMenuType Type { get { return type; } }

    public Button Button { get { return button; } }

    public Button CloseButton { get { return closeButton; } }

    public TextMeshProUGUI Label { get { return label; } }

    /// <summary>
    /// Shows the proposal after the delay.
    /// </summary>
    public void Show(float delay)
    {
        StopTweens();
        if (delay <= 0f)
        {
            gameObject.SetActive(true);
            return;
        }
        // A tween that keeps the scale is the timer: it runs while the object is inactive.
        showTween = transform.DOScale(transform.localScale, 0f).SetDelay(delay).OnComplete(() => gameObject.SetActive(true));
    }

    /// <summary>
    /// Hides the proposal at once, dropping a pending show.
    /// </summary>
    public void Hide()
    {
        StopTweens();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shrinks the proposal to nothing, then hides it and gives it its scale back.
    /// </summary>
    public void AnimatedHide()
    {
        StopTweens();
        Vector3 scale = transform.localScale;
        transform.DOScale(Vector3.zero, HIDE_DURATION).OnComplete(() =>
        {
            gameObject.SetActive(false);
            transform.localScale = scale;
        });
    }

    /// <summary>
    /// Drops a pending show and finishes a running hide, so the scale is whole again.
    /// </summary>
    private void StopTweens()
    {
        showTween.Kill();
        transform.DOKill(true);
    }
}
