/*
 * Serves as a reusable modal whose title, description and button text come from keys passed by
 * callers, each resolved through LocalizedStringOrSource. SetGenericPopup shows the interactive
 * elements and stores an optional callback for the main button. SetWaitPopup shows the wait
 * elements and clears the callback. Both setters cancel a hide in progress, so a popup reused
 * while hiding stays open. The close button and Escape only hide.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GenericPanelPopup : PanelPopup {
    [SerializeField] protected UnityEngine.UI.Button closeButton;
    [SerializeField] protected UnityEngine.UI.Button mainButton;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI descText;
    [SerializeField] private TextMeshProUGUI buttonText;
    [SerializeField] private GameObject interactableElements;
    [SerializeField] private GameObject waitElements;
    private System.Action mainCallback;

    public override void Initialize(Transform active, Transform inactive) {
        base.Initialize(active, inactive);
        closeButton.onClick.AddListener(CloseButton_OnClick);
        mainButton.onClick.AddListener(MainButton_OnClick);
    }

    /// <summary>
    /// titleButton defaults to the roulette accept key, and buttonCallback defaults to null, which
    /// makes the main button only hide.
    /// </summary>
    public void SetGenericPopup(string titleKey, string titleDesc, string titleButton = "ui.screen.roulette.accept", System.Action buttonCallback = null) {
        if (interactableElements != null) {
            interactableElements.SetActive(true);
            waitElements.SetActive(false);
        }

        // Without this, a popup that is reconfigured while closing would finish hiding with the
        // new text.
        if (isHiding)
            CancelHide();

        titleText.text = LocalisationManager.LocalizedStringOrSource(titleKey);
        descText.text = LocalisationManager.LocalizedStringOrSource(titleDesc);
        buttonText.text = LocalisationManager.LocalizedStringOrSource(titleButton);
        mainCallback = buttonCallback;
    }

    public void SetWaitPopup(string titleKey) {
        interactableElements.SetActive(false);
        waitElements.SetActive(true);

        if (isHiding)
            CancelHide();

        mainCallback = null;
        titleText.text = LocalisationManager.LocalizedStringOrSource(titleKey);
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Hide();
        }
    }

    private void CloseButton_OnClick() {
        Hide();
    }

    public virtual void MainButton_OnClick() {
        // The callback runs after Hide is requested and stays stored, so it runs again on a later
        // tap unless a setter replaces it.
        Hide();
        if (mainCallback != null)
            mainCallback();
    }
}
