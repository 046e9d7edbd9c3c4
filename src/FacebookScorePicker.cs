/*
 * Asks the Facebook Graph API for the app's scores and writes each returned score onto the
 * matching FBManager user and its leaderboard row text.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using System;

public class FacebookScorePicker : SingletonMonoBehaviour<FacebookScorePicker> {

	public void GetScores () {
		string queryString = "/" + FB.AppId + "/scores";

		FB.API(queryString, HttpMethod.GET, SetScores);
	}
	
	void SetScores (IResult result) {

		Debug.Log(result.RawResult);

		// A failed or cancelled request carries no score list; the scores keep their values.
		if (result.ResultDictionary == null || !result.ResultDictionary.ContainsKey("data")) {
			return;
		}

		List<object> values = (List<object>)result.ResultDictionary ["data"];

		foreach (var entry in values) {

			Dictionary<string, object> info = (Dictionary<string, object>)entry;

			Dictionary<string, object> userDic = (Dictionary<string, object>)info["user"];

			// Users are matched by id; entries whose id is not in fbUsers are skipped.
			FacebookUser fbUser = SingletonMonoBehaviour<FBManager>.Instance.fbUsers.Find(user => user.id == (string)userDic["id"]);

			if(fbUser != null) {
				// Convert.ToInt32 accepts whichever numeric type the parsed score was boxed as,
				// where a plain cast would not.
				fbUser.score = Convert.ToInt32(info["score"]);
				if (fbUser.fbldb != null) {
					fbUser.fbldb.scoretext.text = fbUser.score.ToString();
				}
			}
		}
	}
}
