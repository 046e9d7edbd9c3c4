/*
 * Holds one leaderboard entry: its identity, score, picture source and the row showing it. The
 * full constructor picks the picture at once: either a bot image taken from the shop by character
 * index, or GetPic. GetPic downloads the Facebook picture when the player is logged in and
 * otherwise uses the current character's image.
 */
using Facebook.Unity;
using UnityEngine;
using System;


[Serializable]
public class FacebookUser {
	
	public string id;
	public string name;
	public int score;

	public string url;
	public bool fake;
	public Texture pic;
	public Texture botPic;

	public FBFriendLeaderboardObject fbldb;

	public int idFlag;
	public int idChar;

	public FacebookUser() {
	}

	public FacebookUser(IResult result) {
		name = (string)result.ResultDictionary ["user"];
		id = (string)result.ResultDictionary ["id"];
		// These unboxing casts require the values to be boxed exactly as string and int; any other
		// type throws InvalidCastException.
		score = (int)result.ResultDictionary ["score"];
	}

	public FacebookUser (string _id, string _name, int _score, string _url, bool _fake, int _idFlag, int _idChar) {

		id = _id;
		name = _name;
		score = _score;

		url = _url;

		fake = _fake;

		idFlag = _idFlag;
		idChar = _idChar;

		if (fake) {
			GetPic();
		}

		else if (idChar >= 0) {
			GetBotPic(idChar);
		}

		else {
			GetPic();
		}
	}
	
	public void GetPic () {

		if(SingletonMonoBehaviour<StatisticsManager>.Instance.IsLoggedToFacebook)
		{
		    SingletonMonoBehaviour<FacebookPicturePicker>.Instance.Subscribe(this);
        }
		else
		{
		    ShopItemCharacter c = SingletonMonoBehaviour<ShopManager>.Instance.GetCharacter((CharacterType)SingletonMonoBehaviour<StatisticsManager>.Instance.CurrentCharacterID);
		    botPic = c.CharacterImage.texture;
        }
	}

	void GetBotPic (int idCharacter)
	{
		botPic = SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters [idCharacter].CharacterImage.texture;
	}
}
