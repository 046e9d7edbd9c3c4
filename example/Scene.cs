using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityHost;
using static Example.Editor;

namespace Example
{
    /// <summary>
    /// The game's scene as the engine's editor would hold it: cameras, managers, the UI with every
    /// panel's prefab, the characters and the level, with blank placeholder art. Building it is what
    /// loading the scene does; the game's own classes do the rest.
    /// </summary>
    public static class Scene
    {
        public static GameObject Root { get; private set; }

        /// <summary>
        /// The settings files that stand in for the online settings server.
        /// </summary>
        public static string SettingsUrl
        {
            get { return new Uri(Path.Combine(AppContext.BaseDirectory, "Settings")).AbsoluteUri; }
        }

        public static void Build()
        {
            Root = new GameObject("Scene");
            Root.SetActive(false);
            Transform root = Root.transform;

            Add<EventSystem>("EventSystem", root);
            Add<Camera>("UICamera", root);
            BuildCamera(root);
            Set(Add<OnlineSettingsManager>("OnlineSettingsManager", root), "baseUrl", SettingsUrl);
            Add<AnalyticsManager>("AnalyticsManager", root);
            Add<AudioManager>("AudioManager", root);
            Add<NotifyManager>("NotifyManager", root);
            Add<MissionManager>("MissionManager", root);
            BuildShop(root);
            BuildScoreManager(root);
            Set(Add<FBManager>("FBManager", root), "fakeNames", new[] { "Mia", "Leo", "Zoe", "Max", "Ivy" });
            Add<GameCenterManager>("GameCenterManager", root);
            BuildLevel(root);
            BuildUI(root);
            Add<GameManager>("GameManager", root);

            Root.SetActive(true);
        }

        static void BuildCamera(Transform root)
        {
            Camera camera = Add<Camera>("WorldCamera", root);
            CameraController controller = camera.gameObject.AddComponent<CameraController>();
            TweenPosition tween = camera.gameObject.AddComponent<TweenPosition>();
            tween.enabled = false;
            Set(controller, "fullScreenEffectPrefab", Host.Prefab("FullScreenEffect"));
            Set(controller, "iPhonePosition", new Vector3(0f, 1f, -10f));
            Set(controller, "iPadPosition", new Vector3(0f, 1.5f, -12f));
            Set(controller, "iPhoneEffectZ", 5f);
            Set(controller, "iPadEffectZ", 6f);
            Set(controller, "shakeDelay", 0.3f);
            Set(controller, "YshakeAmount", 0.1f);
            Set(controller, "XshakeAmount", 0.05f);
            Set(controller, "startPositionTweener", tween);
            Fill(controller);
        }

        static void BuildShop(Transform root)
        {
            var characters = new List<ShopItemCharacter>();
            foreach (CharacterType type in Enum.GetValues(typeof(CharacterType)))
            {
                ShopItemCharacter character = Host.Prefab("Character" + type).AddComponent<ShopItemCharacter>();
                Transform item = character.transform;
                Node("Model", item);
                Add<ParticleSystem>("Trail", item);
                SkinComponent skin = Add<SkinComponent>("Skin", item);
                Set(skin, "effects", new[] { Node("Glow", skin.transform) });
                Set(character, "id", (int)type);
                Set(character, "characterType", type);
                Set(character, "productID", "character." + type.ToString().ToLowerInvariant());
                Set(character, "shopItemID", "shop." + type.ToString().ToLowerInvariant());
                Set(character, "characterImage", Sprite(type.ToString()));
                Set(character, "skinComponent", skin);
                Set(character, "needsSpecialRotation", (int)type % 3 == 2);
                characters.Add(character);
            }
            ShopManager shop = Add<ShopManager>("ShopManager", root);
            Set(shop, "availableCharacters", characters);
            Set(shop, "packProductIDs", new[] { "coins.few", "coins.bucket", "coins.box" });
        }

        static void BuildScoreManager(Transform root)
        {
            ScoreManager scores = Add<ScoreManager>("ScoreManager", root);
            Set(scores, "prices", new[]
            {
                new Price { Distance = 100, PriceValue = 10 },
                new Price { Distance = 500, PriceValue = 20 },
                new Price { Distance = 1000, PriceValue = 50 }
            });
            Set(scores, "multipliers", new[]
            {
                new Multiplier { Score = 0, MultiplierValue = 1 },
                new Multiplier { Score = 100, MultiplierValue = 2 },
                new Multiplier { Score = 500, MultiplierValue = 3 },
                new Multiplier { Score = 1000, MultiplierValue = 5 }
            });
            Set(scores, "minHighScoreFractionToSave", 0.5f);
        }

        /// <summary>
        /// A leaderboard row: the user's name, score and picture.
        /// </summary>
        static GameObject Row(string name)
        {
            return Prefab<FBFriendLeaderboardObject>(name).gameObject;
        }

        static void BuildLevel(Transform root)
        {
            GameObject chunk = Host.Prefab("Chunk");
            Node("Ground", chunk.transform);
            GameObject candyChunk = Host.Prefab("CandyChunk");
            Node("Candies", candyChunk.transform);

            Level level = Add<Level>("Level", root);
            ChunkSpawner spawner = Add<ChunkSpawner>("ChunkSpawner", level.transform);
            Set(spawner, "chunkPrefabs", new[] { chunk });
            Set(spawner, "candyChunkPrefab", candyChunk);
            Set(level, "currentChunkSpawner", spawner);
            Fill(Add<ChunkCleaner>("ChunkCleaner", root));

            EnvironmentSkinManager skins = Add<EnvironmentSkinManager>("EnvironmentSkinManager", root);
            Set(skins, "skins", new[] { Node("Forest", skins.transform), Node("Desert", skins.transform), Node("Snow", skins.transform) });

            AutoDestroyEffect effect = Prefab<AutoDestroyEffect>("PickupEffect");
            ParticleSystem sparkle = effect.gameObject.AddComponent<ParticleSystem>();
            Set(effect, "systems", new[] { sparkle });

            Character character = Prefab<Character>("Character");
            character.gameObject.AddComponent<Collider>();
            Set(character, "pickupEffect", effect);
            LevelManager levelManager = Add<LevelManager>("LevelManager", root);
            Set(levelManager, "level", level);
            Set(levelManager, "characterPrefab", character);
        }

        static void BuildUI(Transform root)
        {
            Transform canvas = Node("Canvas", root).transform;
            Transform active = Node("Active", canvas).transform;
            GameObject inactive = Node("Inactive", canvas);
            inactive.SetActive(false);
            UIManager ui = Add<UIManager>("UIManager", root);
            Set(ui, "active", active);
            Set(ui, "inactive", inactive.transform);
            Set(ui, "panelPrefabs", new List<PanelBase>
            {
                Prefab<StartPanel>("StartPanel"),
                ResultPanel(),
                DistancePanel(),
                CoinShopPanel(),
                Prefab<SettingsPanel>("SettingsPanel"),
                SaveMePanelPopup(),
                FreeGiftPanelPopup(),
                HighscorePanelPopup(),
                DailyChallangePopUp(),
                LeaderBoardPanel(),
                Prefab<FacebookPopUp>("FacebookPopUp"),
                RoulettePanelPopup(),
                Prefab<NewCharacterPopUp>("NewCharacterPopUp"),
                Prefab<CandyRewardPopup>("CandyRewardPopup"),
                Prefab<DevInfoPopUp>("DevInfoPopUp"),
                SpentTokensPanelPopup(),
                Prefab<GenericPanelPopup>("GenericPanelPopup"),
                Prefab<CoinsPanel>("CoinsPanel")
            });
        }

        static T Text<T>(T panel, string field, Transform parent) where T : Component
        {
            Set(panel, field, Add<TextMeshProUGUI>(field, parent));
            return panel;
        }

        /// <summary>
        /// The proposals that a tap acts on; the others only show a text.
        /// </summary>
        static readonly ProposalMenuType[] Actions =
        {
            ProposalMenuType.AdToCoins, ProposalMenuType.FreeGift, ProposalMenuType.RouletteSpin, ProposalMenuType.MissionClaim,
            ProposalMenuType.TryForFree, ProposalMenuType.BuyTriedCharacter, ProposalMenuType.RateUs
        };

        static PanelBase ResultPanel()
        {
            ResultPanel panel = Prefab<ResultPanel>("ResultPanel", false);
            Transform t = panel.transform;
            Set(panel, "Roulettes", new List<GameObject> { Node("Roulette1", t), Node("Roulette2", t), Node("Roulette3", t), Node("Roulette4", t) });
            Set(panel, "giftTextures", new Texture[] { Art("GiftRed"), Art("GiftBlue"), Art("GiftGreen") });

            Transform buttons = Node("Buttons", t).transform;
            Set(panel, "Buttons", buttons);
            Set(panel, "StartPanelButton", Add<Button>("HomeButton", buttons));
            Set(panel, "PlayButton", Add<Button>("PlayButton", buttons));
            Set(panel, "HeadstartButton", Add<Button>("HeadstartButton", buttons));
            GameObject headstarts = Node("HeadstartAmount", buttons);
            Set(panel, "HeadstartAmount", headstarts);
            Text(panel, "HeadstartAmountLabel", headstarts.transform);
            Image share = Add<Image>("ShareButton", t);
            share.gameObject.AddComponent<Button>();
            Set(panel, "shareLink", share);

            var proposals = new List<Proposal>();
            Transform rows = Node("Proposals", t).transform;
            foreach (ProposalMenuType type in Enum.GetValues(typeof(ProposalMenuType)))
            {
                Proposal proposal = Add<Proposal>(type.ToString(), rows);
                Transform p = proposal.transform;
                Set(proposal, "type", type);
                if (Array.IndexOf(Actions, type) >= 0)
                {
                    Set(proposal, "button", Add<Button>(type + "Button", p));
                }
                Set(proposal, "label", Add<TextMeshProUGUI>(type + "Label", p));
                if (type == ProposalMenuType.TryForFree || type == ProposalMenuType.BuyTriedCharacter)
                {
                    Set(proposal, "closeButton", Add<Button>(type + "Close", p));
                }
                proposals.Add(proposal);
                switch (type)
                {
                    case ProposalMenuType.FreeGift:
                        Set(panel, "GiftTransform", Node("Gift", p).transform);
                        Set(panel, "openPresentEffect", Add<ParticleSystem>("OpenPresentEffect", p));
                        Set(panel, "presentAnimator", Add<Animator>("PresentAnimator", p));
                        break;
                    case ProposalMenuType.RouletteSpin:
                        GameObject cost = Node("RouletteCost", p);
                        Set(panel, "rouletteCostObject", cost);
                        Text(panel, "CostRouletteLabel", cost.transform);
                        Text(panel, "Spintext", cost.transform);
                        Set(panel, "videoWatchObject", Node("WatchVideoForSpin", p));
                        break;
                    case ProposalMenuType.MissionProgress:
                        Set(panel, "Missionlabel", proposal.Label.rectTransform);
                        GameObject skip = Node("Skip", p);
                        Set(panel, "SkipButton", skip);
                        panel.SkipMissionButton = Add<Button>("SkipMissionButton", skip.transform);
                        Text(panel, "CostSkipLabel", skip.transform);
                        break;
                    case ProposalMenuType.TryForFree:
                        Text(panel, "tryForFreeLabel", p);
                        Set(panel, "TryCharacterHolder", Node("TryCharacterHolder", p).transform);
                        break;
                    case ProposalMenuType.BuyTriedCharacter:
                        Text(panel, "characterPricelabel", p);
                        Set(panel, "BuyCharacterHolder", Node("BuyCharacterHolder", p).transform);
                        break;
                }
            }
            Set(panel, "proposals", proposals);

            GameObject strip = Node("FacebookFriends", t);
            panel.scrollViewParent = strip;
            panel.scrollView = Add<HorizontalLayoutGroup>("FriendsContent", strip.transform);
            panel.content = panel.scrollView.GetComponent<RectTransform>();
            FBLeaderboardManager board = strip.AddComponent<FBLeaderboardManager>();
            board.content = panel.content;
            board.contentGroup = panel.scrollView;
            board.prefab = Row("FriendRow");
            Fill(board);
            Fill(panel);
            return panel;
        }

        static PanelBase DistancePanel()
        {
            DistancePanel panel = Prefab<DistancePanel>("DistancePanel", false);
            Transform t = panel.transform;
            RectTransform score = Node("Score", t).GetComponent<RectTransform>();
            Set(panel, "scoreTransform", score);
            Text(panel, "distanceLabel", score);
            GameObject points = Node("ScorePoints", t);
            points.SetActive(false);
            Set(panel, "scorePointsLabelGameObject", points);
            Set(panel, "scorePointsLabelTransform", points.transform);
            Text(panel, "scorePointsLabel", points.transform);
            RectTransform level = Node("Level", t).GetComponent<RectTransform>();
            Set(panel, "LevelDisplayTransform", level);
            Text(panel, "levelLabel", level);
            Set(panel, "levelProgress", Add<Image>("LevelProgress", level));
            Fill(panel);
            return panel;
        }

        static PanelBase CoinShopPanel()
        {
            CoinShopPanel panel = Prefab<CoinShopPanel>("CoinShopPanel", false);
            Transform t = panel.transform;
            var amounts = new TextMeshProUGUI[3];
            var prices = new TextMeshProUGUI[3];
            string[] packs = { "fewCoins", "coinsBucket", "coinsBox" };
            for (int i = 0; i < packs.Length; i++)
            {
                Button pack = Add<Button>(packs[i], t);
                Set(panel, packs[i], pack);
                amounts[i] = Add<TextMeshProUGUI>(packs[i] + "Amount", pack.transform);
                prices[i] = Add<TextMeshProUGUI>(packs[i] + "Price", pack.transform);
            }
            Set(panel, "CoinShopLabels", amounts);
            Set(panel, "PriceLabels", prices);
            GameObject needed = Node("coinNeededtransform", t);
            Set(panel, "coinNeededtransform", needed);
            Text(panel, "coinNeededLabel", needed.transform);
            Fill(panel);
            return panel;
        }

        static PanelBase SaveMePanelPopup()
        {
            SaveMePanelPopup popup = Prefab<SaveMePanelPopup>("SaveMePanelPopup");
            Set(popup, "timerTimeout", 5);
            Set(popup, "revivetimerOut", 3);
            Transform countDown = Get<GameObject>(popup, "countDownCanvas").transform;
            Get<TextMeshProUGUI>(popup, "reviveCountDownlabel").transform.SetParent(countDown, false);
            Host.Wire(Get<Button>(popup, "reviveButton").onClick, popup.ReviveTokenButton_OnClick);
            Host.Wire(Get<Button>(popup, "watchAndReviveButton").onClick, popup.WatchVideo_OnClick);
            Host.Wire(Get<Button>(popup, "closeButton").onClick, popup.CloseButton_OnClick);
            return popup;
        }

        static PanelBase FreeGiftPanelPopup()
        {
            FreeGiftPanelPopup popup = Prefab<FreeGiftPanelPopup>("FreeGiftPanelPopup");
            Set(popup, "nonSelectedCharacterScale", 1f);
            Host.Wire(Add<Button>("DoubleByVideoButton", Get<GameObject>(popup, "videoButtonObject").transform).onClick, popup.VideoButton_OnClick);
            Host.Wire(Add<Button>("AcceptButton", Get<GameObject>(popup, "acceptObjects").transform).onClick, popup.CloseButton_OnClick);
            Host.Wire(Add<Button>("CollectButton", Get<GameObject>(popup, "noVideoButtonObject").transform).onClick, popup.CloseButton_OnClick);
            return popup;
        }

        static PanelBase HighscorePanelPopup()
        {
            HighscorePanelPopup popup = Prefab<HighscorePanelPopup>("HighscorePanelPopup", false);
            Set(popup, "explosionFX", Host.Prefab("Explosion"));
            Set(popup, "confettiFX", Host.Prefab("Confetti"));
            Set(popup, "startFX", Host.Prefab("StartFX"));
            Set(popup, "highScoreExplosions", Host.Prefab("Firework").AddComponent<ParticleSystem>());
            Fill(popup);
            return popup;
        }

        static PanelBase DailyChallangePopUp()
        {
            DailyChallangePopUp popup = Prefab<DailyChallangePopUp>("DailyChallangePopUp", false);
            GameObject pickup = Host.Prefab("PickupIcon");
            pickup.AddComponent<Image>();
            Set(popup, "prefabPickupElement", pickup);
            var kinds = new List<Condition.PropertyType>
            {
                Condition.PropertyType.GrapeLastGame, Condition.PropertyType.PineappleLastGame,
                Condition.PropertyType.ShieldLastGame, Condition.PropertyType.StrawberryLastGame
            };
            popup.propertyTypes = kinds;
            popup.spritesEnabled = kinds.ConvertAll(k => Sprite(k + "On"));
            popup.spritesDisabled = kinds.ConvertAll(k => Sprite(k + "Off"));
            Fill(popup);
            return popup;
        }

        static PanelBase LeaderBoardPanel()
        {
            LeaderBoardPanel panel = Prefab<LeaderBoardPanel>("LeaderBoardPanel", false);
            Set(panel, "playerData", Row("PlayerRow"));
            Set(panel, "rivalsDataObject", Row("RivalRow"));
            Fill(panel);
            return panel;
        }

        /// <summary>
        /// The roulette's title and its button's caption are fixed texts, filled from the
        /// localisation table.
        /// </summary>
        static PanelBase RoulettePanelPopup()
        {
            RoulettePanelPopup popup = Prefab<RoulettePanelPopup>("RoulettePanelPopup");
            Set(Add<TextMeshProUGUI>("titleLabel", popup.transform).gameObject.AddComponent<LocalisationText>(), "key", "ui.spinroulette");
            Set(Add<TextMeshProUGUI>("acceptLabel", Get<Button>(popup, "closeButton").transform).gameObject.AddComponent<LocalisationText>(), "key", "ui.screen.roulette.accept");
            return popup;
        }

        static PanelBase SpentTokensPanelPopup()
        {
            SpentTokensPanelPopup popup = Prefab<SpentTokensPanelPopup>("SpentTokensPanelPopup");
            Set(popup, "icons", new[] { Sprite("Coin"), Sprite("Heart"), Sprite("Headstart") });
            return popup;
        }
    }
}
