/*
 * Places the camera by device type, attaches a full screen effect at a device-specific depth and
 * shakes the camera when the character triggers a block. Start sets the default position and the
 * path of the intro tween. Game state events then play or reset that tween, and Update applies a
 * shake that decays along two curves before snapping back to the default position.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    GameObject fullScreenEffectPrefab;
    [SerializeField]
    float iPhoneEffectZ;
    [SerializeField]
    float iPadEffectZ;
    [SerializeField]
    Vector3 iPhonePosition;
    [SerializeField]
    Vector3 iPadPosition;
    [SerializeField]
    float shakeDelay;
    [SerializeField]
    float YshakeAmount;
    [SerializeField]
    AnimationCurve YattenuationCurve;
    [SerializeField]
    float XshakeAmount;
    [SerializeField]
    AnimationCurve XattenuationCurve;
    [SerializeField]
    TweenPosition startPositionTweener;

    float shakeTimer;
    Vector3 defaultPosition;
    GameObject fullScreenEffectCopy;
    float trueEffectZ;

    void Start()
    {
        Input.multiTouchEnabled = false;

        defaultPosition = SystemInfo.deviceModel.Contains("iPad") ? iPadPosition : iPhonePosition;
        trueEffectZ = SystemInfo.deviceModel.Contains("iPad") ? iPadEffectZ : iPhoneEffectZ;

        transform.position = defaultPosition;

        fullScreenEffectCopy = Instantiate(fullScreenEffectPrefab);
        fullScreenEffectCopy.transform.parent = transform;

        Vector3 v1 = fullScreenEffectCopy.transform.position;
        v1.z = trueEffectZ;
        fullScreenEffectCopy.transform.position = v1;

        // The intro tween runs from the default position shifted to x = 0.85 back to the default
        // position itself.
        Vector3 from = defaultPosition;
        from.x = 0.85f;
        startPositionTweener.beginPosition = from;
        startPositionTweener.endPosition = defaultPosition;
    }

    /// <summary>
    /// Static events are unsubscribed in OnDisable, so a disabled camera receives no callbacks.
    /// </summary>
    void OnEnable()
    {
        Character.OnTriggerBlock += Character_OnTriggerBlock;
        GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
    }

    void OnDisable()
    {
        Character.OnTriggerBlock -= Character_OnTriggerBlock;
        GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
    }

    void Update()
    {
        if (shakeTimer > 0f)
        {
            Vector3 shakeVector = new Vector3(1, 1, 0);

            // Progress falls from 1 to 0 as the timer runs down; with a shakeDelay of 0.5, it is
            // 0.5 after 0.25 s.
            float progress = shakeTimer/shakeDelay;

            float shakeForceY = YattenuationCurve.Evaluate(progress);
            shakeVector.y *= shakeForceY;
            shakeVector.y *= YshakeAmount;

            float shakeForceX = XattenuationCurve.Evaluate(progress);
            shakeVector.x *= shakeForceX;
            shakeVector.x *= XshakeAmount;

            // The offset is added to the current position rather than the default one, so it
            // builds up frame by frame until the final reset.
            shakeVector += transform.position;

            transform.position = shakeVector;

            // Unscaled time keeps the shake running while the time scale is 0.
            shakeTimer -= Time.unscaledDeltaTime;

            if (shakeTimer <= 0f)
            {
                transform.position = defaultPosition;
            }
        }
    }

    void Character_OnTriggerBlock()
    {
        // A shakeDelay of 0 leaves the timer at 0, so no shake happens.
        shakeTimer = shakeDelay;
    }

    void GameManager_OnGameStateChanged(GameState prevState, GameState newState)
    {
        if (newState == GameState.Game && prevState == GameState.TapToStart)
        {
            startPositionTweener.enabled = true;
        }
        else if (newState == GameState.TapToStart)
        {
            startPositionTweener.SetBeginStateImmediately();
        }
    }
}
