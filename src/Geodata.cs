using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System;
using Seltalio.Common.Utility;

public class Geodata {

	public Geodata()
	{
	}

    /// <summary>
    /// Starts the request through CoroutineUtil because this class is not a MonoBehaviour. The
    /// callback always runs, getting null after a network error, an empty body or a body that is
    /// not the service's JSON (an HTTP error page).
    /// </summary>
    public void GetData(Action<DataModel> callback)
    {
        CoroutineUtil.StartCoroutine(SendCoroutine(callback));
    }

    IEnumerator SendCoroutine(Action<DataModel> onComplete)
    {        
        using (UnityWebRequest www = UnityWebRequest.Get("http://freegeoip.net/json/"))
        {
            DataModel data = null;
            yield return www.Send();

            if (www.isError)
            {
                Debug.Log(www.error);
            }
            else
            {
                string result = www.downloadHandler.text;
                if (!string.IsNullOrEmpty(result))
                {
                    // Newtonsoft maps JSON keys to fields by name, so DataModel's field names must
                    // match the service's keys.
                    try
                    {
                        data = JsonConvert.DeserializeObject<DataModel>(result);
                    }
                    catch (JsonException)
                    {
                        // data stays null, as after a network error.
                    }
                }
            }

            onComplete.Invoke(data);
        }
    }

	public class DataModel
	{
        public string country_name;
        public string country_code;
        public string time_zone;
	}
}
