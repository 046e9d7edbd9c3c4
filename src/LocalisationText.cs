/*
 * On Awake, fetches the localised string for the serialized key from the LocalisationManager
 * singleton and writes it into this object's Text or TextMeshPro component.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Localisation text.
/// </summary>
public class LocalisationText : MonoBehaviour {
	[SerializeField]
	string key;

	void Awake() {
		string localisation = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(key);

		MaskableGraphic textField = GetComponent<MaskableGraphic>();
		// A missing graphic, or one that is neither Text nor TMP_Text, is left unchanged.
		if (textField is Text) {
			((Text)textField).text = localisation;
		} else if (textField is TMP_Text) {
			((TMP_Text)textField).text = localisation;
		}
	}
}
