using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook log-in with its one-time reward, the player's own FacebookUser, the friends, and the
/// fake users that fill the daily leaderboard while logged out.
/// </summary>
public class FBManager : SingletonMonoBehaviour<FBManager>
{
    [SerializeField] private string[] fakeNames;

    public List<FacebookUser> fbUsers = new List<FacebookUser>();
    public List<FacebookUser> elegibleFBusers = new List<FacebookUser>();
    public List<FacebookUser> fakeFBUsers = new List<FacebookUser>();

    /// <summary>
    /// The player: a local user named "You" until logged in, then the Facebook user.
    /// </summary>
    public FacebookUser FBUser { get; private set; }

    /// <summary>
    /// Fake scores are seeded by today's date, so they stay the same all day; each fake user
    /// shows one of the characters in turn.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        System.Random random = new System.Random(DateTime.Today.Year * 1000 + DateTime.Today.DayOfYear);
        for (int i = 0; i < fakeNames.Length; i++)
        {
            fakeFBUsers.Add(new FacebookUser(null, fakeNames[i], random.Next(20, 301), null, false, -1, i % ShopManager.Instance.AvailableCharacters.Count));
        }
        FBUser = new FacebookUser(null, "You", StatisticsManager.Instance.DailyScore, null, false, -1, -1);
    }

    public void FBLogIn()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLogIn);
    }

    private void OnLogIn(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            FB.API("/me?fields=id,name,picture", HttpMethod.GET, OnMe);
        }
    }

    /// <summary>
    /// The first log-in ever grants the Facebook reward; IsFacebookGiftCloudSaved keeps it to once.
    /// </summary>
    private void OnMe(IGraphResult result)
    {
        if (result.Error != null)
        {
            return;
        }
        string id = (string)result.ResultDictionary["id"];
        FBUser = new FacebookUser(id, (string)result.ResultDictionary["name"], StatisticsManager.Instance.DailyScore, PictureUrl(result.ResultDictionary), false, -1, -1);
        fbUsers = new List<FacebookUser> { FBUser };
        CheckFBUsersAvailability();

        if (StatisticsManager.Instance.IsFacebookGiftCloudSaved != 1)
        {
            StatisticsManager.Instance.Coins += OnlineSettingsManager.Settings.fbRewardCandies;
            StatisticsManager.Instance.Headstarts += OnlineSettingsManager.Settings.fbRewardHeadStart;
            StatisticsManager.Instance.ReviveTokens += OnlineSettingsManager.Settings.fbRewardRevives;
            StatisticsManager.Instance.IsFacebookGiftCloudSaved = 1;
        }
        FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, OnFriends);
    }

    /// <summary>
    /// The friends join the player in fbUsers (each new user's picture is fetched), then the scores
    /// are read.
    /// </summary>
    private void OnFriends(IGraphResult result)
    {
        if (result.Error == null)
        {
            foreach (object entry in (List<object>)result.ResultDictionary["data"])
            {
                Dictionary<string, object> friend = (Dictionary<string, object>)entry;
                fbUsers.Add(new FacebookUser((string)friend["id"], (string)friend["name"], 0, PictureUrl(friend), false, -1, -1));
            }
        }
        FacebookScorePicker.Instance.GetScores();
    }

    /// <summary>
    /// The picture URL that a user's answer carries with fields=picture.
    /// </summary>
    private static string PictureUrl(IDictionary<string, object> user)
    {
        Dictionary<string, object> picture = (Dictionary<string, object>)user["picture"];
        return (string)((Dictionary<string, object>)picture["data"])["url"];
    }

    /// <summary>
    /// The friends other than the player; with none, the fake users stand in as rivals.
    /// </summary>
    public void CheckFBUsersAvailability()
    {
        elegibleFBusers = fbUsers.Where(user => user != FBUser).ToList();
        if (elegibleFBusers.Count == 0)
        {
            elegibleFBusers.AddRange(fakeFBUsers);
        }
    }
}
