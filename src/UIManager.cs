using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Creates the scene's panels from their prefabs, initializes each once and opens or closes them by
/// type. One menu (a full screen) is open at a time; modals and overlays open over it.
/// </summary>
public class UIManager : SingletonMonoBehaviour<UIManager>
{
    [SerializeField] private Transform active;
    [SerializeField] private Transform inactive;
    [SerializeField] private List<PanelBase> panelPrefabs;

    private readonly List<PanelBase> panels = new List<PanelBase>();
    private PanelBase currentMenu;

    protected override void Awake()
    {
        base.Awake();
        foreach (PanelBase prefab in panelPrefabs)
        {
            panels.Add(Instantiate(prefab, inactive));
        }
        foreach (PanelBase panel in panels)
        {
            panel.Initialize(active, inactive);
        }
    }

    /// <summary>
    /// Whether a popup is on screen (and not on its way out).
    /// </summary>
    public bool HasOpenPopup
    {
        get { return panels.Exists(p => p is PanelPopup && p.IsShown && !((PanelPopup)p).IsHiding); }
    }

    T Get<T>() where T : PanelBase
    {
        return (T)panels.Find(p => p is T);
    }

    public T OpenModal<T>() where T : PanelBase
    {
        T panel = Get<T>();
        PanelPopup popup = panel as PanelPopup;
        if (!panel.IsShown || (popup != null && popup.IsHiding))
        {
            panel.Open();
        }
        return panel;
    }

    /// <summary>
    /// Opens a full-screen panel in place of the current one.
    /// </summary>
    public T OpenMenu<T>() where T : PanelBase
    {
        if (currentMenu != null && !(currentMenu is T))
        {
            CloseMenu();
        }
        currentMenu = OpenModal<T>();
        return (T)currentMenu;
    }

    public void CloseMenu()
    {
        if (currentMenu != null && currentMenu.IsShown)
        {
            currentMenu.Close();
        }
        currentMenu = null;
    }

    public void CloseModal<T>() where T : PanelBase
    {
        T panel = Get<T>();
        if (panel.IsShown)
        {
            panel.Close();
        }
    }

    public T GetModal<T>() where T : PanelBase
    {
        return Get<T>();
    }

    public T GetMenu<T>() where T : PanelBase
    {
        return Get<T>();
    }

    public T GetOverlay<T>() where T : PanelBase
    {
        return Get<T>();
    }

    /// <summary>
    /// Switches taps on the screen on or off.
    /// </summary>
    public void SetInput(bool enabled)
    {
        if (EventSystem.current != null)
        {
            EventSystem.current.enabled = enabled;
        }
    }
}
