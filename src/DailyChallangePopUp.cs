using UnityEngine;
using TMPro;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
/// <summary>
/// Model of the daily mission pop-up.
/// </summary>
public class DailyChallangePopUp : PanelPopup
{
    [SerializeField]
    protected Button mainButton;
    #region Labels
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI descText;
    [SerializeField]
    private TextMeshProUGUI buttonText;
    #endregion
    [SerializeField]
    private GameObject interactableElements;
    [SerializeField]
    private GameObject waitElements;
    [SerializeField]
    private GameObject prefabPickupElement;
    [SerializeField]
    private Transform content;
    [SerializeField]
    private TextMeshProUGUI timerLabel;
    [SerializeField]
    private Transform characterTransform;
    [SerializeField]
    private GameObject completed;

    public List<Sprite> spritesEnabled;
    public List<Sprite> spritesDisabled;
    public List<Condition.PropertyType> propertyTypes;

    private List<GameObject> InstantiatedPickups;
    private List<GameObject> pickupImages = new List<GameObject>();
    private Dictionary<Condition.PropertyType, Sprite> enabledDictionary;
    private Dictionary<Condition.PropertyType, Sprite> disabledDictionary;

    Mission dailyMsission;
    int characterID,
        amount;
    Condition.PropertyType pickuptype;
    ShopItemCharacter shopItem;
    ShopItemCharacter clone;
    /// <summary>
    /// Stores method to be called on main button press.
    /// </summary>
    private Action mainCallback;

    /// <summary>
    /// Add button click listener.
    /// </summary>
    public override void Initialize(Transform active, Transform inactive)
    {
        base.Initialize(active, inactive);
        mainButton.onClick.AddListener(MainButton_OnClick);
    }

    public void Initialize()
    {
        // Building waits 0.1 seconds. Passing this as the owner ties the delayed call to this
        // popup; a popup closed meanwhile is not built.
        Scheduler.Instance.CallMethodWithDelay(this, () => { if (!isHiding) { InitDailyMission(); } }, 0.1f);
    }
    /// <summary>
    /// Turns the SriteList into a Dictionary for faster retreaval
    /// </summary>
    void BuildDictionaries()
    {
        // The dictionaries are built once, on the first InitDailyMission. The three lists are
        // parallel by index. spritesDisabled and propertyTypes must be at least as long as
        // spritesEnabled, and Add throws on a repeated property type.
        enabledDictionary = new Dictionary<Condition.PropertyType, Sprite>();
        disabledDictionary = new Dictionary<Condition.PropertyType, Sprite>();
        // HidePopup walks this list; it exists from the start, so a close before the first
        // InitDailyMission finds it empty.
        pickupImages = new List<GameObject>();
        for (int i = 0; i < spritesEnabled.Count; i++)
        {
            enabledDictionary.Add(propertyTypes[i], spritesEnabled[i]);
            disabledDictionary.Add(propertyTypes[i], spritesDisabled[i]);
        }
    }

    /// <summary>
    /// Method that builds the daily mission popup.
    /// Takes the data required in stores it, or fetches it when needed.
    /// Shows the data in the popup.
    /// </summary>
    public void InitDailyMission()
    {
        if (enabledDictionary == null)
        {
            BuildDictionaries();
        }
        if (DailyChallengeManager.Instance.SavedMission.IsActive)
        {
            content.gameObject.SetActive(true);
            descText.text=LocalisationManager.Instance.GetTextByKey("ui.popup.activedaily");

            foreach (var objective in DailyChallengeManager.Instance.SavedMission.Objectives)
            {
                switch (objective.Property)
                {
                    case Condition.PropertyType.SpecificCharacter:
                        // For this property, the objective value holds the character type as a
                        // number.
                        characterID = (int)objective.Value;
                        shopItem = ShopManager.Instance.GetCharacter((CharacterType)characterID);
                        clone = Instantiate(shopItem, characterTransform);
                        SetCharPosition();

                        break;
                    default:
                        amount = (int)objective.Value;
                        pickuptype = objective.Property;
                        int pickupsCollecteds = (int)objective.GetCurrentValue(false);
                        // The collected count is capped at the target. For example, a target of 5
                        // with 7 collected gives 5 filled icons and 0 empty ones.
                        pickupsCollecteds = pickupsCollecteds > amount ? amount : pickupsCollecteds;
                        GameObject instantiatedPickup;
                        for (int i = 0; i < pickupsCollecteds; i++)
                        {
                            instantiatedPickup = Instantiate(prefabPickupElement);
                            instantiatedPickup.transform.SetParent(content);
                            if (StatisticsManager.Instance.IsDailyCompleted)
                            {
                                // When the daily is completed, each filled icon is moved to the
                                // front of the content order.
                                instantiatedPickup.transform.SetAsFirstSibling();
                            }
                            instantiatedPickup.transform.localPosition = Vector3.zero;
                            instantiatedPickup.transform.localScale = Vector3.one;
                            // The lookup throws if the pickup type has no entry in propertyTypes.
                            instantiatedPickup.GetComponent<Image>().sprite = enabledDictionary[pickuptype];
                            pickupImages.Add(instantiatedPickup);
                        }
                        for (int i = pickupsCollecteds; i < amount; i++)
                        {
                            instantiatedPickup = Instantiate(prefabPickupElement);
                            instantiatedPickup.transform.SetParent(content);
                            instantiatedPickup.transform.localPosition = Vector3.zero;
                            instantiatedPickup.transform.localScale = Vector3.one;
                            instantiatedPickup.GetComponent<Image>().sprite = disabledDictionary[pickuptype];
                            pickupImages.Add(instantiatedPickup);
                        }
                        break;
                }
                // This runs once per objective, so the button wiring from the last objective is
                // what remains.
                if (StatisticsManager.Instance.IsDailyCompleted)
                {
                    completed.SetActive(true);
                    mainButton.onClick.RemoveAllListeners();
                    mainButton.onClick.AddListener(RouletteAndClose);
                }
                else
                {
                    completed.SetActive(false);
                    // RemoveAllListeners also drops the listener from Initialize, so it is added
                    // back on the next line.
                    mainButton.onClick.RemoveAllListeners();
                    mainButton.onClick.AddListener(MainButton_OnClick);

                }

                
            }

        }
        else
        {
            descText.text = LocalisationManager.Instance.GetTextByKey("ui.popup.later");

            content.gameObject.SetActive(false);
            mainButton.onClick.RemoveAllListeners();
            mainButton.onClick.AddListener(MainButton_OnClick);
        }
    }

    /// <summary>
    /// For setting the title, text and main button of the popup
    /// </summary>
    public void SetGenericPopup(string titleKey, string titleDesc, 
        string titleButton = "ui.screen.roulette.accept", Action buttonCallback = null)
    {
        if (interactableElements != null)
        {
            interactableElements.SetActive(true);
            waitElements.SetActive(false);
        }
        /// If the panel is in the middle of its hiding animation, cancel it
        if (isHiding)
        {
            CancelHide();
        }
        // Each text falls back to the given string itself when it is not a localisation key.
        titleText.text = LocalisationManager.LocalizedStringOrSource(titleKey);
        descText.text = LocalisationManager.LocalizedStringOrSource(titleDesc);
        buttonText.text = LocalisationManager.LocalizedStringOrSource(titleButton);

        // A null callback is allowed. MainButton_OnClick then only hides the popup.
        this.mainCallback = buttonCallback;
    }

    /// <summary>
    /// Special popup type for "wait" pop ups, where user cannot do any action.
    /// </summary>
    public void SetWaitPopup(string titleKey)
    {
        interactableElements.SetActive(false);
        waitElements.SetActive(true);
        /// If the panel is in the middle of its hiding animation, cancel it
        if (isHiding)
        {
            CancelHide();
        }
        // A wait popup has no button action, so any earlier callback is dropped.
        mainCallback = null;
        titleText.text = LocalisationManager.LocalizedStringOrSource(titleKey);
    }

    private void SetCharPosition()
    {

        /// Places the model so that it is not skewed
        clone.transform.GetChild(0).localScale = new Vector3(1, 1, 1);
        // Child 0 is the model inside the instantiated shop item. Its transform is reset here to
        // fit the popup view.
        clone.transform.GetChild(0).localPosition = new Vector3(0f, 0f, -70);
        clone.transform.GetChild(0).localEulerAngles = shopItem.NeedsSpecialRotation() ?
            new Vector3(0, -30, 35) :
            new Vector3(5, 35, 10);
        // Turns off unnecesary UI Effects
        ParticleSystem[] childrenparticles = clone.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in childrenparticles)
        {
            // Particle children are disabled on the clone only. The shop item itself is left as it
            // was.
            particle.gameObject.SetActive(false);
        }
        // Turns off unnecesary game effects
        SkinComponent skinComponent = clone.SkinComponent;
        if (skinComponent != null)
        {
            skinComponent.SwitchEffectsGUI(true);
            skinComponent.SkullSwitchEffectsGUI(true);
            skinComponent.PopCornSwitchEffectGUI(true);
        }
    }

    private void Update()
    {
        TimeSetter();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HidePopup();
        }
    }

    private void CloseButton_OnClick()
    {
        HidePopup();
    }
    /// <summary>
    /// Shows the prize from the mission, calls the function to count up the coins. And closes the popup
    /// </summary>
    private void RouletteAndClose()
    {
        // The flag is true only while the roulette is shown and the mission advances, and it is
        // cleared before returning.
        StatisticsManager.Instance.ClaimingRewards = true;
        UIManager.Instance.GetModal<RoulettePanelPopup>().ShowFree();
        DailyChallengeManager.Instance.SetCurrentMission();
        HidePopup();
        UIManager.Instance.GetOverlay<CoinsPanel>().Finish();
        StatisticsManager.Instance.ClaimingRewards = false;
    }
    /// <summary>
    /// Standard behaviour for the daily mission popup, closes with no other apcions.
    /// </summary>
    public virtual void MainButton_OnClick()
    {
        // The popup hides before the callback runs, so a callback that opens another popup is not
        // hidden by this one.
        HidePopup();
        if (mainCallback != null)
        {
            mainCallback();
        }
    }

    private void HidePopup()
    {
        if (clone != null)
        {
            Destroy(clone.gameObject);
        }
        // This destroys the spawned icons. The references stay in the list.
        for (int i = 0; i < pickupImages.Count; i++)
        {
            Destroy(pickupImages[i]);
        }

        Hide();
    }

    /// <summary>
    /// A time that displays a counter untill the  missions is available.
    /// </summary>
    private void TimeSetter()
    {
        int totalSeconds = 0;
        if (DailyChallengeManager.Instance.IsChallengeActive)
        {
            // While a challenge is active, the timer counts down to its end. Otherwise it counts
            // down to the next activation.
            totalSeconds = (int)DailyChallengeManager.Instance.SecondsLeftToCompleteChallenge;
        }
        else
        {
            totalSeconds = (int)DailyChallengeManager.Instance.SecondsLeftToActivate;
        }
        // For example, 3725 seconds gives 1 hour.
        int hours = totalSeconds / 60 / 60;
        int minutes = (totalSeconds - hours * 60 * 60) / 60;
        int seconds = (totalSeconds - hours * 60 * 60) - minutes * 60;
        TimeSpan ts = new TimeSpan(hours, minutes, seconds);
        if (DailyChallengeManager.Instance.SavedMission.IsActive)
        {
            // The colons are escaped because TimeSpan custom formats treat them as literals only
            // when escaped.
            timerLabel.text = LocalisationManager.Instance.GetTextByKey("ui.popup.daily") + string.Format("{0:hh\\:mm\\:ss}", ts);
        }
        else
        {
            timerLabel.text = LocalisationManager.Instance.GetTextByKey("ui.pupup.nextdaily") +" "+ string.Format("{0:hh\\:mm\\:ss}", ts);
        }
    }
}
