using UnityEngine;

/// <summary>
/// Changes the level's look during a run: each skin stays for Settings.EnvironmentStaticPeriod
/// seconds, then the next one takes over.
/// </summary>
public class EnvironmentSkinManager : SingletonMonoBehaviour<EnvironmentSkinManager>
{
    [SerializeField] private GameObject[] skins;

    private int current;
    private float timer;

    /// <summary>
    /// Back to the first skin, with its full time.
    /// </summary>
    public void ResetSkinChange()
    {
        current = 0;
        timer = 0f;
        ShowSkin();
    }

    void Update()
    {
        if (GameManager.Instance.CurrentGameState != GameState.Game || skins.Length < 2)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= OnlineSettingsManager.Settings.EnvironmentStaticPeriod)
        {
            timer = 0f;
            current = (current + 1) % skins.Length;
            ShowSkin();
        }
    }

    void ShowSkin()
    {
        for (int i = 0; i < skins.Length; i++)
        {
            skins[i].SetActive(i == current);
        }
    }
}
