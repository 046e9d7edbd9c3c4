using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HighscorePanelPopup : PanelPopup {
    public static string SHARING_MANAGER = "com.veltano.android.SharingManager";
    public static string SHARING_IMAGE = "ShareImage";
    const string SHARE_POSTFIX_KEY = "ui.popup.highscore.share.postfix";
    const string SHARE_IMAGE_PATH = "share_image.png";


    [SerializeField] private TextMeshProUGUI highScoreLabel;
    [SerializeField] private Transform highScoreTransform;
    [SerializeField] private Texture2D imageShared;

    [SerializeField] UnityEngine.UI.Button closeButton;
    [SerializeField] UnityEngine.UI.Button shareButton;
    private WWW sharedImage;

    [Header("Effects")]
    [SerializeField] Transform fullScreenEffectableTransform;
    [SerializeField] private GameObject confettiFX;
    private GameObject confettiFXCopy;

    [SerializeField] private GameObject explosionFX;
    [SerializeField] private float startFXDelay = 0f;
    [SerializeField] private GameObject startFX;
    private GameObject startFXCopy;

    [Header("Small explosions")]
    [SerializeField] private float[] boomDurations;
    [SerializeField] private float[] boomDelays;
    [SerializeField] private Vector3[] boomPositions;

    [SerializeField] private ParticleSystem highscoreParticle;
    [SerializeField] private ParticleSystem highScoreExplosions;
    private Queue<SchedulerTask> explosionsTaskQueue = new Queue<SchedulerTask>();


    public override void Initialize(Transform active, Transform inactive) {
        base.Initialize(active, inactive);
        closeButton.onClick.AddListener(CloseButton_OnClick);
        shareButton.onClick.AddListener(ShareButton_OnClick);


    }

    void OnEnable() {
    }

    void OnDisable() {
        CancelInvoke("RandomExplosion");

    }

    protected override void Show() {
        base.Show();

        highScoreLabel.text = StatisticsManager.Instance.HighScore.ToString();

        Scheduler.Instance.CallMethodWithDelay(this,
        () => {
            highscoreParticle.Play();
        }, 0.4f);

        Scheduler.Instance.CallMethodWithDelay(this,
        () => {
            highScoreTransform.DOPunchScale(new Vector2(1.3f, 1.3f), fadeDuration, 10, 1);
        }, 0.5f);

        InvokeRepeating("RandomExplosion", 0, 0.75f);
    }

    private void CloseButton_OnClick() {
        GameManager.Instance.CurrentGameState = GameState.Result;
        CancelInvoke("RandomExplosion");
        Hide();
    }

    private void ShareButton_OnClick() {
        CancelInvoke("RandomExplosion");
        int score = StatisticsManager.Instance.HighScore;
        string message = LocalisationManager.LocalizedStringOrSource(SHARE_POSTFIX_KEY) + " " + score;

        #if UNITY_ANDROID && !UNITY_EDITOR_WIN && !UNITY_EDITOR_OSX
		byte[] imageBytes = imageShared.EncodeToPNG() ;		
		AndroidPlugin.Instance.CallStatic(SHARING_MANAGER, SHARING_IMAGE, new object[] { message, imageBytes });		
		#endif
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.CurrentGameState == GameState.Popup) {
            CloseButton_OnClick();
        }
    }

    private void StartLittleExplosions() {
        for (int i = 0; i < boomDurations.Length; i++) {
            int indexCopy = i;
            var task = Scheduler.Instance.CallMethodWithDelay(this,
            () => {
                GameObject explosion = Instantiate(explosionFX, fullScreenEffectableTransform);
                explosion.transform.localPosition = boomPositions[indexCopy];
                Destroy(explosion, boomDurations[indexCopy]);
                SoundManager.Instance.Play(Random.Range(0f, 1f) > 0.5f ? "new_fireworks_1" : "new_fireworks_2");
                RescheduleExplosion(indexCopy);
            }, boomDelays[i]);

            explosionsTaskQueue.Enqueue(task);
        }
    }

    private void RandomExplosion() {
        int randomX = Random.Range(-3, 3);//Minimum value inclusive, maximum exclusive.
        int randomY = Random.Range(95, 105);//Minimum value inclusive, maximum exclusive.
        Vector3 position = new Vector3(randomX, randomY, 90f);
        ParticleSystem instParticle = Instantiate(highScoreExplosions, position, Quaternion.identity);
        instParticle.Play();
        Scheduler.Instance.CallMethodWithDelay(this,
        () => {
            Destroy(instParticle.gameObject);
        }, 1f);
        AudioManager.PlayAudioWithKey(Random.Range(0f, 1f) > 0.5f ? "new_fireworks_1" : "new_fireworks_2");
    }

    private void RescheduleExplosion(int index) {
        int indexCopy = index;
        var task = Scheduler.Instance.CallMethodWithDelay(this,
        () => {
            GameObject explosion = Instantiate(explosionFX, fullScreenEffectableTransform);
            explosion.transform.localPosition = boomPositions[indexCopy];
            Destroy(explosion, boomDurations[indexCopy]);
            SoundManager.Instance.Play(Random.Range(0f, 1f) > 0.5f ? "new_fireworks_1" : "new_fireworks_2");
            RescheduleExplosion(indexCopy);
        }, boomDurations[index]);

        explosionsTaskQueue.Enqueue(task);
    }
}
