/*
 * Holds the game's tunable values as readonly fields. Each field gets a default from the
 * parameterless constructor or from a field initializer, and ToJSONString writes the whole object
 * out through Json.NET. Fields marked JsonProperty are opted in to Json.NET's handling. Many
 * tables are arrays or flat lists whose meaning rests only on entry position, so reordering
 * entries changes which value each index yields. The two GetCharacterCost overloads guard
 * CharacterCost against IDs outside the array.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class Settings
{
    #region Variables - Test
    /// <summary>
    /// The test identifiers default to the string "0", and Name defaults to a placeholder string.
    /// </summary>
    [JsonProperty] public readonly string TestInstance;
    [JsonProperty] public readonly string TestVariation;
    [JsonProperty] public readonly string Name;
    #endregion

    #region Variables - Character-related Constants
    /// <summary>
    /// The constructor sets this to 15, fifteen times NormalSpeed.
    /// </summary>
    [JsonProperty] public readonly float HeadstartSpeed;//100km/h = 15 udm/s
    [JsonProperty] public readonly float NormalSpeed;//6.524km/h = 1 udm/s
    [JsonProperty] public readonly int MatchesForTryCharacter;
    #endregion

    #region Variables - Environment-Constants
    /// <summary>
    /// All environment timings are floats in the same unit. Their defaults range from 3 to 9.
    /// </summary>
    [JsonProperty] public readonly float EnvironmentTransitionPeriod;
    [JsonProperty] public readonly float EnvironmentWaitForHidingTreesPeriod;
    [JsonProperty] public readonly float EnvironmentStaticPeriod;
    [JsonProperty] public readonly float NearTreeSpawnDelay;
    [JsonProperty] public readonly float NearTreeMoveDelay;
    [JsonProperty] public readonly float FarTreeSpawnDelay;
    [JsonProperty] public readonly float FarTreeMoveDelay;
    #endregion

    #region Variables - Pickups-Constants
    /// <summary>
    /// Relative weights, one per pickup kind in the order named by the constructor's comment. The
    /// eight defaults sum to 138.
    /// </summary>
    [JsonProperty] public readonly int[] PickableWeights;
    [JsonProperty] public readonly float PickupProbability;
    #endregion
    /// <summary>
    /// The constructor never assigns this field, so a new instance holds the int default of 0.
    /// </summary>
    [JsonProperty] public readonly int CandyBonusCharacterPurchase;

    #region Variables - General Mechanics
    /// <summary>
    /// At the default of 0.25, four units flown give one point.
    /// </summary>
    [JsonProperty] public readonly float PointsPerUnitFlown;
    [JsonProperty] public readonly int AdToCoinsReward;
    [JsonProperty] public readonly int AdToCoinsCooldown;
    [JsonProperty] public readonly int MultiplierBoostTime;
    #endregion

    #region Variables - Missions
    /// <summary>
    /// The reward and cooldown are plain ints, with the cooldown built in the constructor as a
    /// product of 60s.
    /// </summary>
    [JsonProperty] public readonly int FreeGiftReward;
    [JsonProperty] public readonly int FreeGiftCooldown;
    /// <summary>
    /// Twelve default missions with IDs 0 to 11, each ID equal to its array index.
    /// </summary>
    [JsonProperty] public readonly Mission[] Missions;
    /// <summary>
    /// Unlike the fields around it, this has no JsonProperty attribute. Its four entries come only
    /// from the constructor.
    /// </summary>
    public readonly Mission[] DailyMissions;

    /// <summary>
    /// Eight default entries with IDs 0 to 7, each matching its index.
    /// </summary>
    [JsonProperty] public readonly Mission[] OnBoardingMissions;

    [JsonProperty] public readonly int MissionCooldown;
    #endregion

    #region Variables - Roullete
    [JsonProperty] public readonly int AdToScoreMultiplierReward;
    [JsonProperty] public readonly int AdToScoreMultiplierCooldown;
    [JsonProperty] public readonly int SpinRouletteCost;
    #endregion

    #region Variables - Shop Items
    /// <summary>
    /// Indexed by character ID. Read through GetCharacterCost, which checks the bounds first.
    /// </summary>
    [JsonProperty] public readonly int[] CharacterCost;
    #endregion

    #region Variables - Gameplay Declarations
    [JsonProperty] public readonly int SmallPointPickup;
    [JsonProperty] public readonly int MediumPointPickup;
    [JsonProperty] public readonly int BigPointPickup;
    [JsonProperty] public readonly int CoinPickup;
    [JsonProperty] public readonly int RevivePickup;
    [JsonProperty] public readonly int HeadstartPickup;
    [JsonProperty] public readonly int HeadstartDuration;
    [JsonProperty] public readonly int ShieldPickupDuration;
    /// <summary>
    /// These are floats even though their defaults of 7 equal the int ShieldPickupDuration.
    /// </summary>
    [JsonProperty] public readonly float ChilliTime;
    [JsonProperty] public readonly float CheeseTime;

    [JsonProperty] public readonly int CoinPack1;
    [JsonProperty] public readonly int CoinPack2;
    [JsonProperty] public readonly int CoinPack3;
    #endregion

    #region Variables - Prizes
    /// <summary>
    /// Set by field initializers, which run before the constructor body; the constructor leaves
    /// these six arrays unchanged. Each amounts array has three entries.
    /// </summary>
    [JsonProperty] public readonly int[] RouletteReviveTokensAmounts = { 1, 5, 10 };
    /// <summary>
    /// The weights total 47 + 15 + 3 = 65, with one weight for each entry of the amounts array
    /// above. The other two weight arrays repeat the same values.
    /// </summary>
    [JsonProperty] public readonly int[] RouletteReviveTokensWeights = { 47, 15, 3 };
    [JsonProperty] public readonly int[] RouletteHeadstartsAmounts = { 1, 5, 10 };
    [JsonProperty] public readonly int[] RouletteHeadstartsWeights = { 47, 15, 3 };
    [JsonProperty] public readonly int[] RouletteCharacterTokensAmounts = { 1, 5, 10 };
    [JsonProperty] public readonly int[] RouletteCharacterTokensWeights = { 47, 15, 3 };
    /// <summary>
    /// A list of pairs rather than a dictionary, so the same LevelReward can appear many times.
    /// </summary>
    [JsonProperty] public readonly List<KeyValuePair<LevelReward, int>> LevelRewards;
    #endregion

    #region Variables - Roullete

    [JsonProperty]
    public readonly int[] firstRouletteWeights;
    [JsonProperty]
    public readonly int[] secondRouletteWeights;
    [JsonProperty]
    public readonly int[] thirdRouletteWeights;
    [JsonProperty]
    public readonly int[] forthRouletteWeights;

    /// <summary>
    /// Holds four entries by default, as many as there are roulette weight arrays.
    /// </summary>
    [JsonProperty]
    public readonly int[] costInterval;

    /// <summary>
    /// Each of the four amount arrays holds six entries.
    /// </summary>
    [JsonProperty]
    public readonly int[] FirstRoulleteAmountRewards;
    [JsonProperty]
    public readonly int[] SecondRouletteAmountRewards;
    [JsonProperty]
    public readonly int[] ThirdRouletteAmountRewards;
    [JsonProperty]
    public readonly int[] FourtRouletteAmountRewards;

    [JsonProperty]
    public readonly int tokenToCandyMultiplier;
    #endregion

    /// <summary>
    /// Three separate amounts with no shared type, set together in the constructor.
    /// </summary>
    [JsonProperty] public readonly int fbRewardCandies;
    [JsonProperty] public readonly int fbRewardHeadStart;
    [JsonProperty] public readonly int fbRewardRevives;

    #region Variables - Repeat Reward
    [JsonProperty] public readonly int doubleTokensTimer;
    [JsonProperty] public readonly int freeSpinVideoTimer;
    #endregion

    #region Variables - Daily Challenge
    [JsonProperty] public readonly int minimumScoreToDaily;
    [JsonProperty] public readonly int DailyChallengeTimer;
    [JsonProperty] public readonly int DailyChallengeCandyReward;
    [JsonProperty] public readonly int DailyChallengeHeadStartReward;
    [JsonProperty] public readonly int DailyChallengeReviveReward;
    #endregion
    #region Constructors

    /// <summary>
    /// Assigns every serialized field except CandyBonusCharacterPurchase and the six roulette prize
    /// arrays that have initializers. All values are literals, so every new instance starts
    /// identical.
    /// </summary>
    public Settings()
    {
        TestInstance = "0";
        TestVariation = "0";
        Name = "DefaultName";

        //Character-related Constants
        HeadstartSpeed = 15f;//100km/h = 15 udm/s
        NormalSpeed = 1f;//6.524km/h = 1 udm/s
        MatchesForTryCharacter = 3;

        //Environment-Constants
        EnvironmentTransitionPeriod = 3f;
        EnvironmentWaitForHidingTreesPeriod = 4.5f;
        EnvironmentStaticPeriod = 8f;
        // Near trees spawn after 5.5 and move after 6.5. Far trees share the 5.5 spawn delay but
        // move only after 9.
        NearTreeSpawnDelay = 5.5f;
        NearTreeMoveDelay = 6.5f;
        FarTreeSpawnDelay = 5.5f;
        FarTreeMoveDelay = 9f;

        //Pickups-Constants
        //                  Point,Magnet,Score2x,Banana,Shield,JumpBoost,Invencibility,Headstart
        PickableWeights = new[] { 40, 20, 10, 40, 4, 4, 10, 10 };

        // One in five at this default.
        PickupProbability = 0.2f;

        //General Mechanics
        PointsPerUnitFlown = 0.25f;
        AdToCoinsReward = 20;
        // 5 * 60 evaluates to 300, and the boost time below evaluates to 180.
        AdToCoinsCooldown = 5 * 60;
        MultiplierBoostTime = 3 * 60;

        //Missions
        FreeGiftReward = 3;
        // Evaluates to 10800.
        FreeGiftCooldown = 3 * 60 * 60;

        // Each Mission gets an ID, a text key, a condition list and a reward list. The three
        // groups of three raise their Distance thresholds (80, 100, 150; 300, 400, 500). The first
        // group passes true as the final Condition argument, while the reach and no-coins groups
        // pass false. Each no-coins mission adds a Coins Equal 0 condition.
        Missions = new Mission[]
        {
			// Missions.  Play games.
			new Mission (0, "missions.distance.travel",
                new List<Condition> { new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 80, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 20), new MissionReward (MissionReward.RewardType.Experience, 10)}),

            new Mission (1, "missions.distance.travel",
                new List<Condition> { new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 100, true) },
               new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 20), new MissionReward (MissionReward.RewardType.Experience, 20)}),

            new Mission (2, "missions.distance.travel",
                new List<Condition> { new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 150, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 30), new MissionReward (MissionReward.RewardType.Experience, 60)}),

            // Missions. Reach distance.
            new Mission (3, "missions.distance.reach",
                new List<Condition> { new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 300, false) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 20), new MissionReward (MissionReward.RewardType.Experience, 20)}),

            new Mission (4, "missions.distance.reach",
                new List<Condition> { new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 400, false) },
               new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 80), new MissionReward (MissionReward.RewardType.Experience, 40)}),

            new Mission (5, "missions.distance.reach",
                new List<Condition> { new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 500, false) },
               new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 120), new MissionReward (MissionReward.RewardType.Experience, 60)}),

            //Missions. Travel without catching coins.
            new Mission (6, "missions.distance.nocoins",
                new List<Condition> { new Condition (Condition.PropertyType.Coins, Condition.OperatorType.Equal, 0, false),
                    new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 80, false) },
               new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 10), new MissionReward (MissionReward.RewardType.Experience, 20)}),

            new Mission (7, "missions.distance.nocoins",
                new List<Condition> { new Condition (Condition.PropertyType.Coins, Condition.OperatorType.Equal, 0, false),
                    new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 100, false) },
               new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 40), new MissionReward (MissionReward.RewardType.Experience, 30)}),

            new Mission (8, "missions.distance.nocoins",
                new List<Condition> { new Condition (Condition.PropertyType.Coins, Condition.OperatorType.Equal, 0, false),
                    new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 150, false) },
               new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 80), new MissionReward (MissionReward.RewardType.Experience, 40)}),

            // Missions. Catch powerups.
            new Mission (9, "missions.collect.strawberries",
                new List<Condition> { new Condition (Condition.PropertyType.StrawberryPickUp, Condition.OperatorType.Higher, 3, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 20), new MissionReward (MissionReward.RewardType.Experience, 10)}),

            new Mission (10, "missions.collect.grapes",
                new List<Condition> { new Condition (Condition.PropertyType.GrapePickUp, Condition.OperatorType.Higher, 2, true) },
               new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 40), new MissionReward (MissionReward.RewardType.Experience, 20)}),

            new Mission (11, "missions.collect.pineapple",
                new List<Condition> {new Condition (Condition.PropertyType.PineapplePickUp, Condition.OperatorType.Higher, 1, true) },
               new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 60), new MissionReward (MissionReward.RewardType.Experience, 10)}),
        };

        // Each daily mission pairs a SpecificCharacter condition with value -1 and a last-game
        // count above 3. Each has a single Coins reward of 0.
        DailyMissions = new[]
        {
			// High scores daily missions.
			new Mission(0,"missions.collect.grapes",
                new List<Condition> { new Condition (Condition.PropertyType.SpecificCharacter, Condition.OperatorType.Equal, -1, false),
                    new Condition (Condition.PropertyType.GrapeLastGame, Condition.OperatorType.Higher, 3, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 0)}),

            new Mission(1,"missions.collect.pineapples",
                new List<Condition> { new Condition (Condition.PropertyType.SpecificCharacter, Condition.OperatorType.Equal, -1, false),
                    new Condition (Condition.PropertyType.PineappleLastGame, Condition.OperatorType.Higher, 3, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 0)}),

            new Mission(2,"missions.collect.shield",
                new List<Condition> { new Condition (Condition.PropertyType.SpecificCharacter, Condition.OperatorType.Equal, -1, false),
                    new Condition (Condition.PropertyType.ShieldLastGame, Condition.OperatorType.Higher, 3, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 0)}),

            new Mission(3,"missions.collect.strawberries",
                new List<Condition> { new Condition (Condition.PropertyType.SpecificCharacter, Condition.OperatorType.Equal, -1, false),
                    new Condition (Condition.PropertyType.StrawberryLastGame, Condition.OperatorType.Higher, 3, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 0)})
        };
        // IDs 0 to 6 each require a pickup count above a threshold, with true as the final
        // Condition argument. ID 7 instead combines a SpecificCharacter condition equal to 1 with
        // a Distance above 25.
        OnBoardingMissions = new[]
        {
            // Not Ended OnBoarding mission
            new Mission(0, "missions.collect.strawberries",
                new List<Condition> { new Condition (Condition.PropertyType.StrawberryPickUp, Condition.OperatorType.Higher, 1, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 20),
					new MissionReward (MissionReward.RewardType.Experience, 10) }),

            new Mission(1,"missions.collect.grapes",
                new List<Condition> { new Condition (Condition.PropertyType.GrapePickUp, Condition.OperatorType.Higher, 1, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 40) ,
					new MissionReward (MissionReward.RewardType.Experience, 20)}),

            new Mission(2,"missions.collect.pineapple",
                new List<Condition> { new Condition (Condition.PropertyType.PineapplePickUp, Condition.OperatorType.Higher, 1, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 60),
					new MissionReward (MissionReward.RewardType.Experience, 10) }),

            new Mission(3, "missions.collect.candies",
                new List<Condition> { new Condition (Condition.PropertyType.CandyPickUp, Condition.OperatorType.Higher, 10, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 20),
					new MissionReward (MissionReward.RewardType.Experience, 10),}),

            new Mission(4,"missions.collect.cheese",
                new List<Condition> { new Condition (Condition.PropertyType.CheesePickup, Condition.OperatorType.Higher, 1, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 20),
					new MissionReward (MissionReward.RewardType.Experience, 10),}),

            new Mission(5,"missions.collect.chili",
                new List<Condition> { new Condition (Condition.PropertyType.ChiliPickup, Condition.OperatorType.Higher, 1, true) },
                new List<MissionReward> { new MissionReward(MissionReward.RewardType.Coins, 20),
					new MissionReward (MissionReward.RewardType.Experience, 10),}),

            new Mission(6, "missions.collect.shield",
                new List<Condition> { new Condition (Condition.PropertyType.ShieldPickUp, Condition.OperatorType.Higher, 1, true) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 20),
					new MissionReward (MissionReward.RewardType.Experience, 10),}),


            // OnBoarding missions, on going
            new Mission(7, "missions.distance.travel",
                new List<Condition> { new Condition (Condition.PropertyType.SpecificCharacter, Condition.OperatorType.Equal, 1, false),
                    new Condition (Condition.PropertyType.Distance, Condition.OperatorType.Higher, 25, false) },
                new List<MissionReward> { new MissionReward (MissionReward.RewardType.Coins, 0)}),
        };


        // Evaluates to 1800, the same as AdToScoreMultiplierCooldown below.
        MissionCooldown = 30 * 60;

        // The ad reward is 10, with a cooldown of 30 * 60 = 1800.
        AdToScoreMultiplierReward = 10;
        AdToScoreMultiplierCooldown = 30 * 60;

        #region Roulette

        SpinRouletteCost = 100;

        // A flat list of 25 pairs. The grouping into levels exists only in the comments, so
        // nothing in the data marks where one level ends. Level 17 lists two separate Token
        // entries, with amounts 2 and 3.
        LevelRewards = new List<KeyValuePair<LevelReward, int>>()
        {
            //  Token, Life, Headstart, Candies
            // Level 1
            new KeyValuePair<LevelReward, int>(LevelReward.Token, 1),
            new KeyValuePair<LevelReward, int>(LevelReward.headstart, 1),
            new KeyValuePair<LevelReward, int>(LevelReward.Candy, 40),
            // Level 2
            new KeyValuePair<LevelReward, int>(LevelReward.Token, 1),
            // Level 3
            new KeyValuePair<LevelReward, int>(LevelReward.Token, 1),
            new KeyValuePair<LevelReward, int>(LevelReward.Lives, 1),
            // Level 4
            new KeyValuePair<LevelReward, int>(LevelReward.Candy, 60),
            // Level 5
            new KeyValuePair<LevelReward, int>(LevelReward.headstart, 2),
            // Level 6
            new KeyValuePair<LevelReward, int>(LevelReward.Token, 1),

            // Level 7
            new KeyValuePair<LevelReward, int>(LevelReward.Candy, 80),
            // Level 8
            new KeyValuePair<LevelReward, int>(LevelReward.headstart, 2),
            // Level 9
            new KeyValuePair<LevelReward, int>(LevelReward.Lives, 2),
            // Level 10
            new KeyValuePair<LevelReward, int>(LevelReward.Lives, 3),
            new KeyValuePair<LevelReward, int>(LevelReward.Token, 1),

            // Level 11
            new KeyValuePair<LevelReward, int>(LevelReward.Candy, 90),
            // Level 12
            new KeyValuePair<LevelReward, int>(LevelReward.Candy, 100),
            // Level 13
            new KeyValuePair<LevelReward, int>(LevelReward.headstart, 3),
            // Level 14
            new KeyValuePair<LevelReward, int>(LevelReward.Lives, 4),
            new KeyValuePair<LevelReward, int>(LevelReward.Token, 1),

            // Level 15
            new KeyValuePair<LevelReward, int>(LevelReward.Lives, 5),
            new KeyValuePair<LevelReward, int>(LevelReward.Candy, 110),
            // Level 16
            new KeyValuePair<LevelReward, int>(LevelReward.headstart, 5),
            // Level 17
            new KeyValuePair<LevelReward, int>(LevelReward.Candy, 120),
            new KeyValuePair<LevelReward, int>(LevelReward.Token, 2),
            new KeyValuePair<LevelReward, int>(LevelReward.Token, 3),
        };

        // Each row has three weights. Rows one, three and four sum to 247, and row two sums to
        // 221.
        firstRouletteWeights = new int[] { 91, 78, 78};
        secondRouletteWeights = new int[] { 117, 52, 52 };
        thirdRouletteWeights = new int[] { 156, 65, 26 };
        forthRouletteWeights = new int[] { 169, 52, 26 };
        // Ascending values 20, 50, 200 and 500.
        costInterval = new int[] { 20, 50, 200, 500 };

        // Six amounts per roulette. The largest entry grows from 2 in the first array to 59 in the
        // fourth.
        FirstRoulleteAmountRewards = new int[] { 1, 2, 1, 1, 1, 1 };
        SecondRouletteAmountRewards = new int[] { 4, 6, 2, 4, 2, 4 };
        ThirdRouletteAmountRewards = new int[] { 16, 24, 6, 16, 8, 15 };
        FourtRouletteAmountRewards = new int[] { 42, 58, 42, 59, 42, 29 };

        // A factor of 5.
        tokenToCandyMultiplier = 5;
        #endregion

        #region Shop Items
        // Nineteen entries. Index 0 costs 0, and from index 9 on every entry is 100, the same
        // value GetCharacterCost returns for an ID outside the array.
        CharacterCost = new[] { 0, 5, 10, 20, 30, 40, 50, 50, 75, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 };
        #endregion

        #region Gameplay Declarations
        // Small, medium and big point pickups are worth 20, 30 and 50.
        SmallPointPickup = 20;
        MediumPointPickup = 30;
        BigPointPickup = 50;
        CoinPickup = 1;
        RevivePickup = 1;
        HeadstartPickup = 1;

        // HeadstartDuration is 100, while shield, chilli and cheese all use 7.
        HeadstartDuration = 100;
        ShieldPickupDuration = 7;
        ChilliTime = 7;
        CheeseTime = 7;

        // Each pack is five times the one before.
        CoinPack1 = 1000;
        CoinPack2 = 5000;
        CoinPack3 = 25000;


        // The three values are 600, 10 and 10.
        fbRewardCandies = 600;
        fbRewardHeadStart = 10;
        fbRewardRevives = 10;
        #endregion

        #region Repeat Reward
        // Evaluates to 3600. The free spin timer next to it is a plain 50.
        doubleTokensTimer = 60 * 60;
        freeSpinVideoTimer = 50;
        #endregion

        #region Daily Challenge
        // A daily challenge needs a score of at least 30 by this default.
        minimumScoreToDaily = 30;
        // Evaluates to 86400, the number of seconds in a day.
        DailyChallengeTimer = 24 * 60 * 60;
        DailyChallengeCandyReward = 60;
        DailyChallengeHeadStartReward = 2;
        DailyChallengeReviveReward = 2;
        #endregion
    }
    #endregion

    #region Methods

    public int GetCharacterCost(CharacterType character)
    {
        // Casts the enum to its underlying int and uses that as the array index, so enum order and
        // CharacterCost order must line up.
        return GetCharacterCost((int)character);
    }

    public int GetCharacterCost(int characterID)
    {
        // IDs outside the array fall back to 100. ID 2 returns 10, while ID -1 or ID 19 returns
        // 100.
        if (characterID < 0 || characterID >= CharacterCost.Length)
            return 100;

        return CharacterCost[characterID];
    }

    public string ToJSONString()
    {
        // Serializes the whole instance with Json.NET's default settings.
        return JsonConvert.SerializeObject(this);
    }
    #endregion
}
