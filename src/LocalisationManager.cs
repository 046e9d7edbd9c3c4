using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Gives the English text for a localisation key. The table is the Resources file "Localisation",
/// a flat JSON object of key to text, read on first use.
/// </summary>
public class LocalisationManager : SingletonMonoBehaviour<LocalisationManager>
{
    private Dictionary<string, string> texts;

    /// <summary>
    /// The text for the key, or the key itself when the table has no such key.
    /// </summary>
    public string GetTextByKey(string key)
    {
        if (texts == null)
        {
            TextAsset table = Resources.Load<TextAsset>("Localisation");
            texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(table.text);
        }

        string text;
        if (texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    /// <summary>
    /// The text for the given key, or the given string itself when it is not a key.
    /// </summary>
    public static string LocalizedStringOrSource(string keyOrText)
    {
        return Instance.GetTextByKey(keyOrText);
    }
}
