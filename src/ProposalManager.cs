using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses the result screen's proposals and keeps their timers: the free chest cooldown, the
/// wait for the next mission, and the character offered to try for free.
/// </summary>
public class ProposalManager : SingletonMonoBehaviour<ProposalManager>
{
    private const string FREE_CHEST_TIMER_KEY = "FreeChestTimerEnd";
    private const string NEXT_MISSION_TIMER_KEY = "NextMissionTimerEnd";
    private const string AD_TO_COINS_TIMER_KEY = "AdToCoinsTimerEnd";

    private ProposalTimer freeChestTimer;
    private ProposalTimer nextMissionTimer;
    private ProposalTimer adToCoinsTimer;

    public ProposalTimer FreeChestTimer { get { return freeChestTimer; } }

    public ProposalTimer NextMissionTimer { get { return nextMissionTimer; } }

    /// <summary>
    /// The cooldown of the coins-for-a-video offer, restarted when that reward is given.
    /// </summary>
    public ProposalTimer AdToCoinsTimer { get { return adToCoinsTimer; } }

    /// <summary>
    /// The character offered to try for free, and then to buy, while the trial lasts.
    /// </summary>
    public ShopItemCharacter TryCharacter { get; private set; }

    public DateTime LastTryCharacter { get; set; }

    protected override void Awake()
    {
        base.Awake();
        freeChestTimer = new ProposalTimer(FREE_CHEST_TIMER_KEY);
        nextMissionTimer = new ProposalTimer(NEXT_MISSION_TIMER_KEY);
        adToCoinsTimer = new ProposalTimer(AD_TO_COINS_TIMER_KEY);
    }

    private void Update()
    {
        float deltaTime = Time.unscaledDeltaTime;
        freeChestTimer.Tick(deltaTime);
        nextMissionTimer.Tick(deltaTime);
        adToCoinsTimer.Tick(deltaTime);
    }

    /// <summary>
    /// The proposals of the result screen, in their rows: the free gift, the mission, the
    /// roulette, and a last one (a character to try or buy, coins for a video, or rating).
    /// </summary>
    public List<ProposalMenuType> GetSelectedMenuTypes()
    {
        List<ProposalMenuType> types = new List<ProposalMenuType>();
        types.Add(GetTopRowMenuType());
        types.Add(GetMiddleRowMenuType(false));
        types.Add(ProposalMenuType.RouletteSpin);
        types.Add(GetBottomRowMenuType(types));
        return types;
    }

    /// <summary>
    /// The free gift when the chest is ready and a character is still to get, its timer while it
    /// is not, or coins for a video when every character is bought (the video's reward row while
    /// its cooldown runs).
    /// </summary>
    public ProposalMenuType GetTopRowMenuType()
    {
        if (ShopManager.Instance.NoBoughtCharacters.Count == 0)
        {
            return adToCoinsTimer.TimerInSeconds > 0f ? ProposalMenuType.AdToCoinsComplete : ProposalMenuType.AdToCoins;
        }
        return freeChestTimer.TimerInSeconds > 0f ? ProposalMenuType.FreeGiftTimer : ProposalMenuType.FreeGift;
    }

    /// <summary>
    /// The mission row. Right after a claim (afterClaim) the claimed mission is not offered again.
    /// </summary>
    public ProposalMenuType GetMiddleRowMenuType(bool afterClaim)
    {
        MissionManager missions = MissionManager.Instance;
        if (!afterClaim && missions.IsCurrentMissionCompleted)
        {
            return ProposalMenuType.MissionClaim;
        }
        return missions.IsWaitingForNextMission ? ProposalMenuType.MissionNextTimer : ProposalMenuType.MissionProgress;
    }

    /// <summary>
    /// The free chest was opened; with restartTimer its cooldown starts again.
    /// </summary>
    public void PickupFreeChest(bool restartTimer)
    {
        if (restartTimer)
        {
            freeChestTimer.Restart(OnlineSettingsManager.Settings.FreeGiftCooldown);
        }
    }

    /// <summary>
    /// Forgets the try character, unless its trial is still going on.
    /// </summary>
    public void ReleaseTryCharacter()
    {
        if (!StatisticsManager.Instance.IsTryingCharacter)
        {
            TryCharacter = null;
        }
    }

    /// <summary>
    /// During a trial the tried character is offered for sale. Otherwise, from the second game
    /// on, every MatchesForTryCharacter-th game offers a random character that is not bought yet
    /// to try for free; else coins for a video once its cooldown is over, else rating the game.
    /// </summary>
    private ProposalMenuType GetBottomRowMenuType(List<ProposalMenuType> types)
    {
        if (StatisticsManager.Instance.IsTryingCharacter && TryCharacter != null)
        {
            return ProposalMenuType.BuyTriedCharacter;
        }

        int games = StatisticsManager.Instance.GamesCount;
        List<ShopItemCharacter> notBought = ShopManager.Instance.NoBoughtCharacters;
        if (games >= 2 && games % OnlineSettingsManager.Settings.MatchesForTryCharacter == 0 && notBought.Count > 0)
        {
            TryCharacter = notBought[UnityEngine.Random.Range(0, notBought.Count)];
            return ProposalMenuType.TryForFree;
        }

        if (adToCoinsTimer.TimerInSeconds <= 0f && !types.Contains(ProposalMenuType.AdToCoins))
        {
            return ProposalMenuType.AdToCoins;
        }
        return ProposalMenuType.RateUs;
    }
}
