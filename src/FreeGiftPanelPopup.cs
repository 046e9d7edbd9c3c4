/*
 * Gives the player tokens toward a randomly chosen locked character. Show clears parentCell,
 * instantiates a copy of the picked character with FreeGiftReward tokens added, and places it
 * under parentCell through SetFreeGiftPopUp. OnEnable shows either the video button or the accept
 * buttons, depending on whether a rewarded video is available. A granted video reward calls
 * DoubleReward, which adds a second copy beside the first. The originalShopItemCharacter field
 * keeps the source the copies come from. OnDisable clears the popup flag in statistics and fires
 * OnPopupHide once.
 */
using AdColony;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FreeGiftPanelPopup : PanelPopup {
    [SerializeField] private float nonSelectedCharacterScale;
    [SerializeField] private Transform parentCell;
    [SerializeField] private GameObject videoButtonObject;
    [SerializeField] private GameObject acceptObjects;
    [SerializeField] private GameObject noVideoButtonObject;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI amountLeft;
    private ShopItemCharacter shopItemCharacter;
    private ShopItemCharacter originalShopItemCharacter; //Small hack for copy issue bery dirty
    /// <summary>
    /// Invoked and then set to null in OnDisable, so a subscriber assigned here runs at most once
    /// per hide.
    /// </summary>
    public Action OnPopupHide;
    private const string TOKENS_LEFT = "ui.popup.characterleft";

    void OnEnable() {
        if (!MediationWrapper.IsVideoAvailable()) {
            videoButtonObject.SetActive(false);
            acceptObjects.SetActive(true);
            noVideoButtonObject.SetActive(false);
        } else {
            videoButtonObject.SetActive(true);
            acceptObjects.SetActive(false);
            noVideoButtonObject.SetActive(false);
        }
    }

    void OnDisable() {
        StatisticsManager.Instance.IsPopUpActive = 0;

        if (OnPopupHide != null) {
            OnPopupHide();
            OnPopupHide = null;
        }
    }

    protected override void Show() {
        base.Show();

        // The child count is read once, and child 0 is destroyed each pass. DestroyImmediate
        // detaches it at once, so the next child moves to index 0; three children take three
        // passes.
        for (int i = parentCell.childCount, j = 0; j < i; j++)
            DestroyImmediate(parentCell.GetChild(0).gameObject);

        // The reward amount is put into the localized template's placeholder.
        titleText.text = string.Format(LocalisationManager.Instance.GetTextByKey("ui.popup.gotcharacter"), OnlineSettingsManager.Settings.FreeGiftReward);

        GetRandomCharacterReward();
        SetFreeGiftPopUp();
    }

    public void VideoButton_OnClick() {
        // When offline, a no-internet modal opens on top and this popup stays open.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            UIManager.Instance.OpenModal<GenericPanelPopup>().SetGenericPopup("ui.popup.nointernet.header", "ui.popup.nointernet.body", "ui.popup.nointernet.button");
            return;
        }

        if (MediationWrapper.IsVideoAvailable()) {
            // Registered only where the video is shown; removing first keeps the handler
            // registered once even after repeated taps.
            Ads.OnRewardGranted -= OnVideoEndedHandler;
            Ads.OnRewardGranted += OnVideoEndedHandler;
            MediationWrapper.ShowVideo();
        } else {
            GoToResult();
        }
    }

    /// <summary>
    /// The handler removes itself after either outcome, so each shown video triggers DoubleReward
    /// or GoToResult once.
    /// </summary>
    void OnVideoEndedHandler(string zoneId, bool success, string name, int amount) {
        if (success) {
            DoubleReward();
        } else {
            GoToResult();
        }

        Ads.OnRewardGranted -= OnVideoEndedHandler;
    }

    public void CloseButton_OnClick() {
        // A difference of zero means the shown copy's tokens cover the character's cost, so the
        // new-character popup opens instead of going to the result. After DoubleReward, this
        // checks the second copy.
        if(OnlineSettingsManager.Settings.GetCharacterCost(shopItemCharacter.ID) - shopItemCharacter.CharacterTokens == 0) {
            UIManager.Instance.OpenModal<NewCharacterPopUp>().NewCharacterInfo(shopItemCharacter.CharacterType);
        } else {
            GoToResult();
        }
    }

    private void DoubleReward() {
        // The first copy stays under parentCell and moves to the left so both copies are visible.
        shopItemCharacter.transform.localPosition = new Vector3(-0.8f,-.2f,0f);

        shopItemCharacter = Instantiate(originalShopItemCharacter);
        shopItemCharacter.AddTokens(OnlineSettingsManager.Settings.FreeGiftReward);

        SetFreeGiftPopUp();
        // This position must be set after SetFreeGiftPopUp, because that method zeroes
        // localPosition.
        shopItemCharacter.transform.localPosition = new Vector3(0.8f, .2f, 0f);
        videoButtonObject.SetActive(false);
        acceptObjects.SetActive(true);

        // The title switches to the plural key with twice the reward; for example, a reward of 5
        // shows 10.
        titleText.text = string.Format(LocalisationManager.Instance.GetTextByKey("ui.popup.gotcharacters"), OnlineSettingsManager.Settings.FreeGiftReward * 2);
    }

    /// <summary>
    /// Puts the current copy under parentCell at the origin with uniform scale and one of two
    /// rotations. It disables every child particle system and turns on the skin's GUI effects when
    /// a SkinComponent exists.
    /// </summary>
    private void SetFreeGiftPopUp() {
        Transform character = shopItemCharacter.transform;
        character.parent = parentCell;
        character.localScale = new Vector3(nonSelectedCharacterScale, nonSelectedCharacterScale, nonSelectedCharacterScale);

        character.localPosition = new Vector3(0, 0, 0);
        character.localEulerAngles = shopItemCharacter.NeedsSpecialRotation() ? new Vector3(0f, -30f, 35f) : new Vector3(5f, 35f, 10f);

        ParticleSystem[] particleSystems = shopItemCharacter.GetComponentsInChildren<ParticleSystem>();
        foreach (var particleSystem in particleSystems)
            particleSystem.gameObject.SetActive(false);

        SkinComponent skinComponent = shopItemCharacter.SkinComponent;
        if (skinComponent != null) {
            skinComponent.SwitchEffectsGUI(true);
            skinComponent.SkullSwitchEffectsGUI(true);
            skinComponent.PopCornSwitchEffectGUI(true);
        }
    }

    private void GetRandomCharacterReward() {
        originalShopItemCharacter = GetRandomCharacterLocked();
        shopItemCharacter = Instantiate(originalShopItemCharacter);
        shopItemCharacter.AddTokens(OnlineSettingsManager.Settings.FreeGiftReward);

        // The video offer is replaced by the no-video buttons when the gift alone completes the
        // cost, but only while the video button is active.
        if (OnlineSettingsManager.Settings.GetCharacterCost(shopItemCharacter.ID) - shopItemCharacter.CharacterTokens == 0 && videoButtonObject.activeSelf == true) {
            noVideoButtonObject.SetActive(true);
            videoButtonObject.SetActive(false);
            acceptObjects.SetActive(false);
        }

        // amountLeft is only filled when no video is available.
        if (!MediationWrapper.IsVideoAvailable()) {
            // Remaining tokens: the cost minus the character's tokens, the gift included, e.g. cost
            // 30 with 2 held and a reward of 5 shows 23.
            int tokens = OnlineSettingsManager.Settings.GetCharacterCost(shopItemCharacter.ID) - shopItemCharacter.CharacterTokens;
            Debug.Log("" + tokens + " " + shopItemCharacter.LocalizedName);
            amountLeft.text = string.Format(LocalisationManager.Instance.GetTextByKey(TOKENS_LEFT), tokens) + " " + shopItemCharacter.LocalizedName;
        }
    }

    private ShopItemCharacter GetRandomCharacterLocked() {
        List<ShopItemCharacter> availbleShopItemCharacters = ShopManager.Instance.AvailableCharacters;
        List<ShopItemCharacter> shopItemCharacters = new List<ShopItemCharacter>();
        for (int i = 0; i < availbleShopItemCharacters.Count; i++) {
            ShopItemCharacter shopItemCharacter = availbleShopItemCharacters[i];

            if (!shopItemCharacter.Availible)
                shopItemCharacters.Add(shopItemCharacter);
        }

        // Random.Range with int arguments excludes the maximum; with 4 locked characters, the
        // index is between 0 and 3.
        return shopItemCharacters[UnityEngine.Random.Range(0, shopItemCharacters.Count)];
    }

    /// <summary>
    /// Sets the Result state before hiding, and is shared by the offline-video, failed-video and
    /// close paths.
    /// </summary>
    private void GoToResult() {
        GameManager.Instance.CurrentGameState = GameState.Result;
        Hide();
    }
}
