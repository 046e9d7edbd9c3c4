/*
 * Static entry points that forward initialization and integer reads and writes to the AndroidCloud
 * singleton; GetInt also logs the key and the value returned.
 */
using UnityEngine;


public static class CloudManager {

    public static void Initialize () {
        SingletonMonoBehaviour<AndroidCloud>.Instance.Initialize();
	}

    public static void SetInt(string id, int value)
    {
        SingletonMonoBehaviour<AndroidCloud>.Instance.SetInt(id, value);
    }

    public static int GetInt(string id)
    {
        Debug.Log("Value for android cloud : " + id);
        int value = SingletonMonoBehaviour<AndroidCloud>.Instance.GetInt(id);
        Debug.Log("Value from android cloud : " + id + " : " + value);
        return value;
    }
}
