/*
 * Downloads a user's picture from its url in a coroutine and stores the texture on the user, and
 * on the user's leaderboard row if one is linked.
 */
using UnityEngine;
using System.Collections;

public class FacebookPicturePicker : SingletonMonoBehaviour<FacebookPicturePicker> {

	public void Subscribe (FacebookUser fbuser) {
		StartCoroutine(GetPicture(fbuser));
	}

	public IEnumerator GetPicture(FacebookUser fbuser){
		WWW image = new WWW(fbuser.url);
		yield return image;

		fbuser.pic = image.texture;
		Debug.Log("Fb user name : " + fbuser.name);
		

		if(fbuser.fbldb != null) {
			fbuser.fbldb.SetImage(image.texture);
		}
		image.Dispose();
	}
}
