using UnityEngine;

/// <summary>
/// The effect objects of a character's skin. Previews in the UI switch them off (GUI mode); in
/// the game they are on.
/// </summary>
public class SkinComponent : MonoBehaviour
{
    [SerializeField] private GameObject[] effects = new GameObject[0];
    [SerializeField] private GameObject[] skullEffects = new GameObject[0];
    [SerializeField] private GameObject[] popCornEffects = new GameObject[0];

    /// <summary>
    /// True switches the skin's general effects off for the GUI, false switches them on.
    /// </summary>
    public void SwitchEffectsGUI(bool value)
    {
        SetActive(effects, !value);
    }

    public void SkullSwitchEffectsGUI(bool value)
    {
        SetActive(skullEffects, !value);
    }

    public void PopCornSwitchEffectGUI(bool value)
    {
        SetActive(popCornEffects, !value);
    }

    private static void SetActive(GameObject[] objects, bool active)
    {
        foreach (GameObject effect in objects)
        {
            effect.SetActive(active);
        }
    }
}
