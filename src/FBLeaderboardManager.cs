/*
 * Fills a leaderboard list with one row per user in FBManager.fbUsers, instantiating the prefab
 * under content and linking each row to its user.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;


public class FBLeaderboardManager : SingletonMonoBehaviour<FBLeaderboardManager> {
	public RectTransform content;
	public HorizontalLayoutGroup contentGroup;
	
	public GameObject prefab;

	public List<FBFriendLeaderboardObject> fbFriends;
	public DateTime dateToActivate;

	bool initialized = false;

    public void Initialize()
    {
        // Rows built before are relinked to their users, so each showing has their current scores.
        for (int i = 0; i < fbFriends.Count; i++)
            fbFriends[i].Initialize(FBManager.Instance.fbUsers[i]);
        // Rows are made only on the first call, so users added later get no row. The loop above
        // needs fbUsers to hold at least as many entries as fbFriends.
        if (initialized)
            return;
        initialized = true;
        foreach (FacebookUser user in FBManager.Instance.fbUsers)
        {
            FBFriendLeaderboardObject friend = Instantiate(prefab, content).GetComponent<FBFriendLeaderboardObject>();
            friend.Initialize(user);
            fbFriends.Add(friend);
        }
    }
}
