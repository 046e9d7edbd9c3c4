/// <summary>
/// The proposals (offer rows) of the result screen.
/// </summary>
public enum ProposalMenuType
{
    AdToCoins,
    AdToCoinsComplete,
    FreeGift,
    FreeGiftTimer,
    MissionClaim,
    MissionProgress,
    MissionNextTimer,
    RouletteSpin,
    TryForFree,
    BuyTriedCharacter,
    RateUs
}
