/*
 * Maps a score to a multiplier, a price and the next multiplier threshold using arrays set in the
 * inspector. It also picks out the friend whose score a run has just equalled. The friend list is
 * rebuilt from FBManager on each lookup and ordered by ascending score: real users when logged in
 * to Facebook, the fake list otherwise. Game Center friends are fetched once and then cached.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
{
    #region Variables

    [SerializeField] private Price[] prices;
    [SerializeField] private Multiplier[] multipliers;
    [SerializeField] private float minHighScoreFractionToSave;

    public List<FacebookUser> sortedFbUsers;
    private Player[] friends;
    private int lowestScore;

    #endregion
    #region Properties

    public float MinHighScoreFractionToSave { get { return minHighScoreFractionToSave; } }

    public Player[] Friends
    {
        get
        {
            if (friends == null)
            {
                // Fetched on first access only. Later reads return the cached array unless this
                // fetch gave null.
                friends = SingletonMonoBehaviour<LLGameCenterManager>.Instance.Friends();
            }
            return friends;
        }
    }

    #endregion
    #region Methods

    /// <summary>
    /// Returns the lowest-scored user only when its score equals score exactly. With scores 10 and
    /// 25, score 10 returns the first user and score 25 returns null.
    /// </summary>
    public FacebookUser NextFriends(int score)
    {
        // Rebuilds the sorted list on every call, so a removal made by an earlier call does not
        // carry over.
        CleanTempFBList();
        if (sortedFbUsers.Count > 0)
        {
            if (score == sortedFbUsers[0].score)
            {
                var temp = sortedFbUsers[0];
                sortedFbUsers.RemoveAt(0);
                return temp;
            }
            return null;
        }
        return null;
    }

    public void CleanTempFBList()
    {
        if (sortedFbUsers == null)
        {
            sortedFbUsers = new List<FacebookUser>();
        }
        else
        {
            sortedFbUsers.Clear();
        }
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            sortedFbUsers = FBManager.Instance.fbUsers.OrderBy(fbus => fbus.score).ToList();
        }
        else
        {
            sortedFbUsers = FBManager.Instance.fakeFBUsers.OrderBy(fbus => fbus.score).ToList();
        }
    }

    /// <summary>
    /// The last entry is tested on its own, and every other entry is tested against its successor.
    /// Returns 1 when the array is empty or no entry matches.
    /// </summary>
    public int Multiplier(int score)
    {
        if (multipliers.Length > 0)
        {
            for (int i = 0; i < multipliers.Length; i++)
            {
                if (i == multipliers.Length - 1)
                {
                    if (multipliers[i].IsDistanceInRange(score))
                    {
                        return multipliers[i].MultiplierValue;
                    }

                }
                else
                {
                    if (multipliers[i].IsDistanceInRange(score, multipliers[i + 1]))
                        return multipliers[i].MultiplierValue;
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// The first entry is tested alone and later entries against their predecessor. The last entry
    /// gets a further IsLastInRange check. Falls back to 100 when nothing matches.
    /// </summary>
    public int Price(int score)
    {
        if (prices.Length > 0)
        {
            for (int i = 0; i < prices.Length; i++)
            {
                if (i == 0)
                {
                    if (prices[i].IsDistanceInRange(score))
                        return prices[i].PriceValue;
                }
                else
                {
                    if (prices[i].IsDistanceInRange(score, prices[i - 1]))
                        return prices[i].PriceValue;
                }
                if (i == prices.Length - 1 && prices[i].IsLastInRange(score))
                    return prices[i].PriceValue;
            }
        }
        return 100;
    }

    /// <summary>
    /// Returns the first Score above score in array order, or the last entry's Score when none is
    /// higher. Needs at least one entry, since an empty array makes the final index -1.
    /// </summary>
    public int NextMultiple(int score) 
    {

        for (int i = 0; i < multipliers.Length; i++)
        {
            if(multipliers[i].Score > score)
            {
                return multipliers[i].Score;
            }
        }
        return multipliers[multipliers.Length - 1].Score;
    }
    #endregion
}
