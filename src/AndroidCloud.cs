/*
 * Keeps the player's progress as a map from key to int and mirrors it to one Google Play Games
 * saved game. Initialize runs once the user is signed in and opens the save. OnSavedGameOpened
 * then reads its bytes, and OnSavedGameDataRead either loads them into StatisticsManager through
 * SetUpData or, for an empty save, zeroes every key and writes it back. Each write reopens the
 * save through SaveGame and SaveGameCallback and commits the whole map as ASCII JSON. Conflicts on
 * any open go to ResolveConflict, which keeps the save with the higher high score. Until the read
 * succeeds, SetInt only changes memory.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class AndroidCloud : SingletonMonoBehaviour<AndroidCloud> {

	/// Storage
	private ISavedGameMetadata gameRef;

	/// <summary>
	/// Guards Initialize so the save is opened at most once per instance; isInitialized mirrors it
	/// for other classes.
	/// </summary>
	bool initialized = false;
	public bool isInitialized;
	// Set once the cloud data is read; before that SetInt saves nothing, so the -1 placeholders
	// never overwrite the stored progress.
	bool loaded = false;

	/// <summary>
	/// Name of the saved-game slot opened for both reading and writing; a different value opens a
	/// different save.
	/// </summary>
	public string SAVED_GAME_NAME = "SavedMatchv2";
	/// Storage
	public Dictionary<string, int> savedDicData;

	/// <summary>
	/// Does nothing until the Social user is authenticated, so loading only starts if this is
	/// called again after sign-in.
	/// </summary>
	public void Initialize () {

		if (!Social.Active.localUser.authenticated || initialized)
			return;

		BuildDictionary();

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
		((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution(SAVED_GAME_NAME, DataSource.ReadCacheOrNetwork, true, ResolveConflict, OnSavedGameOpened);

		initialized = true;
		isInitialized = true;
	}

	/// <summary>
	/// Creates the map only if it is absent: seven fixed keys plus one per character ProductID, all
	/// set to -1. Dictionary.Add throws if a ProductID repeats or equals a fixed key.
	/// </summary>
	void BuildDictionary () {
		if (savedDicData == null) {

			savedDicData = new Dictionary<string, int>();

			savedDicData.Add("headstarts",-1);
			savedDicData.Add("coins",-1);
			savedDicData.Add("highscore",-1);
			savedDicData.Add("revive_tokens",-1);
			savedDicData.Add("total_experience-key",-1);
			savedDicData.Add("facebook_cloud_bool",-1);
			savedDicData.Add("onboarding_save",-1);

			for (int i = 0; i < SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters.Count; i++) {
				savedDicData.Add(SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters[i].ProductID,-1);
			}
		}
	}

	/// <summary>
	/// Runs for an empty cloud save: every known key becomes 0 and the map is written to the cloud.
	/// StatisticsManager is not updated from these zeros.
	/// </summary>
	void InitializeDictionary () {

		savedDicData["headstarts"] = 0;
		savedDicData["coins"] = 0;
		savedDicData["highscore"] = 0;
		savedDicData["revive_tokens"] = 0;
		savedDicData["total_experience-key"] = 0;
		savedDicData["facebook_cloud_bool"] = 0;
		savedDicData["onboarding_save"] = 0;

		for (int i = 0; i < SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters.Count; i++) {
			savedDicData[SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters[i].ProductID] = 0;
		}

		SaveGame();

	}

	/// <summary>
	/// Produces a flat JSON object such as {"coins":120,"highscore":3400,...}; StringToGameData
	/// reads the same shape back.
	/// </summary>
	string GameDataToString () {
		return JsonConvert.SerializeObject (savedDicData);
	}

	/// <summary>
	/// A save without facebook_cloud_bool, onboarding_save or a character's ProductID gets them from
	/// StatisticsManager's current values, so SetUpData can index them.
	/// </summary>
	Dictionary<string,int> StringToGameData (string gameData) {

		Debug.Log("Game data : " + gameData);
		// Keys not filled in below, such as coins or highscore, must already be in the save,
		// because SetUpData and ResolveConflict index them directly.
		Dictionary<string,int> tempSavedDic = JsonConvert.DeserializeObject<Dictionary<string,int>> (gameData); 

		if(!tempSavedDic.ContainsKey("facebook_cloud_bool")) {
			tempSavedDic.Add("facebook_cloud_bool", SingletonMonoBehaviour<StatisticsManager>.Instance.IsFacebookGiftCloudSaved);
		}

		if(!tempSavedDic.ContainsKey("onboarding_save")) {
			tempSavedDic.Add("onboarding_save", SingletonMonoBehaviour<StatisticsManager>.Instance.OnBoardingMissionsSaved);
		}

		for (int i = 0; i < SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters.Count; i++) {
			string productID = SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters[i].ProductID;
			if(!tempSavedDic.ContainsKey(productID)) {
				tempSavedDic.Add(productID, SingletonMonoBehaviour<StatisticsManager>.Instance.GetCharacterTokens(productID));
			}
		}

		return tempSavedDic;
	} 

	/// <summary>
	/// A side with null data loses to the other, and a tie keeps the original. Example: original
	/// highscore 500 and unmerged 800, so unmerged is chosen.
	/// </summary>
	void ResolveConflict(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData)
	{
		// Resolve between conflicts by decoding them and choosing the higher high score.
		if (originalData == null)
		{
			resolver.ChooseMetadata(unmerged);
			Debug.Log("Conflict Resolved CHOOSED UNMERGED:");
		}
		else if (unmergedData == null)
		{
			resolver.ChooseMetadata(original);
			Debug.Log("Conflict Resolved CHOOSED ORIGINAL:");
		}
		else
		{
			// SaveGameCallback writes saves as ASCII, so they are decoded the same way here.
			string originalStr = System.Text.Encoding.ASCII.GetString(originalData);			
			Debug.Log("ORIGINAL STRING: " + originalStr);
			string unmergedStr = System.Text.Encoding.ASCII.GetString(unmergedData);
			Debug.Log("UNMERGED STRING: " + unmergedStr);

			// Each save is the JSON map that StringToGameData reads; its high score is compared.
			int originalScore = StringToGameData(originalStr)["highscore"];
			Debug.Log("ORIGINAL NUMBER: " + originalScore);
			int unmergedScore = StringToGameData(unmergedStr)["highscore"];
			Debug.Log("UNMERGED NUMBER: " + unmergedScore);
			
			// Higher score wins
			if (originalScore > unmergedScore)
			{
				resolver.ChooseMetadata(original);
			}
			else if (unmergedScore > originalScore)
			{
				resolver.ChooseMetadata(unmerged);
			}
			else
			{
				Debug.Log("Conflict Resolved");
				resolver.ChooseMetadata(original);
			}
		}
	}

    /// <summary>
    /// On failure only a log is written; loaded stays false, so SetInt never reaches the cloud for
    /// the rest of the session.
    /// </summary>
    void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
			((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, OnSavedGameDataRead);
        }
        else
        {
            // handle error
            Debug.Log("Could not load game");
        }
    }

    void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] savedData)
    {

        if (status == SavedGameRequestStatus.Success)
        {
			// Set before the branch, so writes through SetInt are enabled for both an empty and a
			// filled save.
			loaded = true;
			string data;
			
			if (savedData.Length == 0)
			{
				data = string.Empty;
				// Something happened with Saved_Data we must setup new user because of conflict.
				InitializeDictionary();
			}
			else
			{
				data = System.Text.Encoding.ASCII.GetString(savedData);
                // The parsed map replaces savedDicData outright, so keys only in the old map are
                // dropped; SetUpData then copies the values into StatisticsManager.
                savedDicData = StringToGameData(data);
                SetUpData();
            }
        }
    }

	/// <summary>
	/// Copies each stored value into StatisticsManager, and a missing key throws
	/// KeyNotFoundException. For every character, ProductID is assigned right before
	/// CharacterTokens, pairing the token count with that character.
	/// </summary>
	private void SetUpData()
	{
        Debug.Log("Setup data");
        SingletonMonoBehaviour<StatisticsManager>.Instance.Coins = savedDicData["coins"];
        SingletonMonoBehaviour<StatisticsManager>.Instance.Headstarts = savedDicData["headstarts"];
        SingletonMonoBehaviour<StatisticsManager>.Instance.ReviveTokens = savedDicData["revive_tokens"];
        SingletonMonoBehaviour<StatisticsManager>.Instance.HighScore = savedDicData["highscore"];
        SingletonMonoBehaviour<StatisticsManager>.Instance.TotalExperience = savedDicData["total_experience-key"];
        SingletonMonoBehaviour<StatisticsManager>.Instance.IsFacebookGiftCloudSaved = savedDicData["facebook_cloud_bool"];
        SingletonMonoBehaviour<StatisticsManager>.Instance.OnBoardingMissionsSaved = savedDicData["onboarding_save"];

        for (int i = 0; i < SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters.Count; i++) {
			SingletonMonoBehaviour<StatisticsManager>.Instance.ProductID = SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters[i].ProductID;
			SingletonMonoBehaviour<StatisticsManager>.Instance.CharacterTokens = savedDicData[SingletonMonoBehaviour<ShopManager>.Instance.AvailableCharacters[i].ProductID];
        }
	}

	/// <summary>
	/// Every save reopens the slot, and SaveGameCallback then commits to it. Conflicts found on
	/// this open also go through ResolveConflict.
	/// </summary>
	void SaveGame()
    {
		((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution(SAVED_GAME_NAME, DataSource.ReadCacheOrNetwork, true, ResolveConflict, SaveGameCallback);
    }

    void OnSavedGameDataWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            Debug.Log("Saved Data");            
        }
        else
        {
            // handle error
            Debug.Log("Something went wrong: " + status.ToString());
        }
    }

    /// <summary>
    /// Serializes the whole map, not a single key, and commits it with an empty metadata update.
    /// </summary>
    void SaveGameCallback(SavedGameRequestStatus status, ISavedGameMetadata game)
    {       

        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            Debug.Log("Success");
            string saveMatch = GameDataToString();
            byte[] bytes = Encoding.ASCII.GetBytes(saveMatch);

            SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder()
                            .Build();


            ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, bytes, OnSavedGameDataWritten);
            
        }
        else
        {
            // handle error
            Debug.Log("Something went wrong: " + status.ToString());
        }
    }

    /// <summary>
    /// Before the cloud read finishes, a known key returns its -1 placeholder; an unknown key
    /// throws KeyNotFoundException.
    /// </summary>
    public int GetInt (string key) {

		if(savedDicData == null) {
			BuildDictionary();
		}

		return savedDicData[key];
	}

	/// <summary>
	/// Assignment through the indexer adds an unknown key instead of throwing. Before the cloud
	/// data is read the value is only kept, and the read replaces it.
	/// </summary>
	public void SetInt (string key, int value) {

		if(savedDicData == null) {
			BuildDictionary();
		}

		savedDicData[key] = value;
		if (!loaded) {
			return;
		}
		SaveGame();

        if (key != "total_experience-key")
        {
            SaveGame();
        }
	}
}
