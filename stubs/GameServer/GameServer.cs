// Stand-in of the game's server (logic server and asset server in one): a plain program that
// answers the game's requests on 127.0.0.1, not a rebuild of the real server.
// Usage: GameServer <port> <asset folder> <config folder>
// The config folder (the game's StreamingAssets/config) gives the prices of ShopConfig.json, the
// rewards and next levels of LevelConfig.json, the start level of StageConfig.json, and the first
// skin, stamina rules, custom-level and ad rewards and page size of ConstantConfig.json, so what the
// server keeps follows what the player buys, spends and earns, by the same rules as the client.
// - POST <any prefix>/<message>: the JSON of a Proto request (message = the Proto.MsgCode name,
//   or EverydayReward / SocksReward); the answer is the JSON of the response class the client reads.
// - GET <path>: a file of the asset folder (UpdateAsset/<manifest>/UpdateList.txt and its zips,
//   uploaded level pictures LevelTextrue/<name>.png).
// - POST/PUT <path> that is no message: stores the body as that file of the asset folder.
// Everything the players do is kept in memory for the run only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using LitJson;
using Proto;
using SyncData;

namespace GameServerStandIn
{
    public class GameServer
    {
        // Numbers of the client's enums that the server writes into its answers:
        // CusLevelSaveInfo.LevelStateType (ELevelData.levelStatus / playerPassState),
        // GlobalConfig.TrophyType (StoryLevelData.levelState is the trophy + 1),
        // GlobalConfig.LevelType.Null and CusLevelSaveInfo.LevelTag.All (no filter).
        const int StateNoPass = 0, StatePass = 1, StateComplete = 2, StateIssue = 3;
        const int TrophyUnLock = 2, TrophyPass = 3, TrophyPrefect = 4;
        const int LevelTypeNull = -1, LevelTagAll = 0;
        // GlobalConfig.startStageId: the stage whose start level a new player may enter.
        const int StartStage = 1;
        // PlayerData.recentlyLevel keeps the last 3 levels played, as PlayerMgr.AddRecentlyLevel does:
        // story levels (GlobalConfig.searchType.Level) and custom levels (2).
        const int RecentlyStory = 1, RecentlyCustom = 2, RecentlyCount = 3;
        // Item codes of ShopConfig.type / the level reward types: 1 stamina, 2 coins, 3 hints, 4 no ads,
        // 5 a period of infinite stamina, 6 a skin.
        const int ItemStamina = 1, ItemCoin = 2, ItemHint = 3, ItemNoAds = 4, ItemInfiniteVit = 5, ItemSkin = 6;
        const int PriceAds = 1, PriceCoin = 2, PriceRMB = 3;
        // GlobalConfig.LevelAdsRewardType (1 stamina, 2 hint, 3 coins) by item code.
        static readonly int[] AdsRewardTypeOfItem = { 0, 1, 3, 2 };
        // Each infinite-stamina item adds a day, as StaminaMgr.StaminaNoConfine does.
        const long InfiniteVitMilliseconds = 24L * 3600 * 1000;
        // How long an item paid by watching an ad stays cooling (the stand-in's choice).
        const long AdsCoolingMilliseconds = 5 * 60 * 1000;

        class Player
        {
            public string guid;
            public PlayerData data = new PlayerData();
            public List<string> recently = new List<string>();
            // When the infinite-stamina period ends (ms).
            public long infiniteVitEnd;
            // The levels whose arrival reward was taken, cleared or open.
            public HashSet<int> arrivedReward = new HashSet<int>();
        }

        class Level
        {
            public ELevelData data;
            public bool published;
            public Dictionary<string, int> passState = new Dictionary<string, int>();
        }

        readonly HttpListener listener = new HttpListener();
        readonly string folder;
        readonly object gate = new object();
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, Level> levels = new Dictionary<string, Level>();
        readonly Dictionary<int, KeyValuePair<string, long>> playerCodes = new Dictionary<int, KeyValuePair<string, long>>();
        readonly Dictionary<string, string> facebookPlayers = new Dictionary<string, string>();
        readonly Random random = new Random();
        readonly Dictionary<int, JsonData> shop = new Dictionary<int, JsonData>();
        readonly Dictionary<int, JsonData> storyLevels = new Dictionary<int, JsonData>();
        readonly Dictionary<int, JsonData> stages = new Dictionary<int, JsonData>();
        JsonData constant;

        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: GameServer <port> <asset folder> <config folder>");
                return;
            }
            Start(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("game server stand-in on http://127.0.0.1:" + args[0] + "/ (Ctrl+C stops it)");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public static GameServer Start(int port, string folder, string configFolder)
        {
            GameServer server = new GameServer(folder);
            ReadTable(Path.Combine(configFolder, "ShopConfig.json"), server.shop);
            ReadTable(Path.Combine(configFolder, "LevelConfig.json"), server.storyLevels);
            ReadTable(Path.Combine(configFolder, "StageConfig.json"), server.stages);
            server.constant = JsonMapper.ToObject(File.ReadAllText(Path.Combine(configFolder, "ConstantConfig.json")))[0];
            server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.listener.Start();
            server.listener.BeginGetContext(server.OnContext, null);
            return server;
        }

        GameServer(string folder)
        {
            this.folder = Path.GetFullPath(folder);
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Close();
            }
        }

        void OnContext(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(ar);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                Serve(context);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
            string message = path.Substring(path.LastIndexOf('/') + 1);
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string file = Path.GetFullPath(Path.Combine(folder, path));
            bool inFolder = file.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.Ordinal);
            if (request.HttpMethod == "GET")
            {
                if (inFolder && File.Exists(file))
                {
                    Send(context, File.ReadAllBytes(file));
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                return;
            }
            string answer;
            lock (gate)
            {
                answer = Answer(message, Encoding.UTF8.GetString(body));
            }
            if (answer != null)
            {
                Send(context, Encoding.UTF8.GetBytes(answer));
            }
            else if (inFolder)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, body);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        static void ReadTable(string path, Dictionary<int, JsonData> table)
        {
            JsonData rows = JsonMapper.ToObject(File.ReadAllText(path));
            for (int i = 0; i < rows.Count; i++)
            {
                table[(int)rows[i]["ID"]] = rows[i];
            }
        }

        static void Send(HttpListenerContext context, byte[] data)
        {
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        static T Read<T>(string json)
        {
            return JsonMapper.ToObject<T>(json);
        }

        /// <summary>The answer to one message, or null when the name is no message.</summary>
        string Answer(string message, string json)
        {
            ProtoResponseBasic response;
            switch (message)
            {
                case "Login": response = Login(Read<LoginRequest>(json)); break;
                case "EMySpace": response = MySpace(Read<EMySpaceRequest>(json)); break;
                case "EInternetLevel": response = InternetLevel(Read<EInternetLevelRequest>(json)); break;
                case "EFindMySpaceMoreLevel": response = FindMore(Read<EFindMySpaceMoreLevelRequest>(json)); break;
                case "EPullLevelJson": response = PullLevelJson(Read<EPullLevelJsonRequest>(json)); break;
                case "ESaveLevel": response = SaveLevel(Read<ESaveLevelRequest>(json)); break;
                case "EAlterLevelName": response = AlterLevelName(Read<EAlterLevelNameRequest>(json)); break;
                case "EDeleteLevel": response = DeleteLevel(Read<EDeleteLevelRequest>(json)); break;
                case "EPublishLevel": response = PublishLevel(Read<EPublishLevelRequest>(json)); break;
                case "EChallengeLevel": response = ChallengeLevel(Read<EChallengeLevelRequest>(json)); break;
                case "ELevelClearing": response = LevelClearing(Read<ELevelClearingRequest>(json)); break;
                case "ELevelPraise": response = LevelPraise(Read<ELevelPraiseRequest>(json)); break;
                case "ECollectLevel": response = CollectLevel(Read<ECollectLevelRequest>(json)); break;
                case "StoryLevelEnter": response = StoryLevelEnter(Read<StoryLevelEnterRequest>(json)); break;
                case "StoryLevelClearing": response = StoryLevelClearing(Read<StoryLevelClearingRequest>(json)); break;
                case "GetArrivedReward": response = GetArrivedReward(Read<GetArrivedRewardRequest>(json)); break;
                case "StoryLevelHint": response = StoryLevelHint(Read<StoryLevelHintRequest>(json)); break;
                case "AdsReward": response = AdsReward(Read<AdsRewardRequest>(json)); break;
                case "ShopBuy": response = ShopBuy(Read<ShopBuyRequest>(json)); break;
                case "ChangePlayerSkin": response = ChangePlayerSkin(Read<ChangePlayerSkinRequest>(json)); break;
                case "AlterPlayerName": response = AlterPlayerName(Read<AlterPlayerNameRequest>(json)); break;
                case "PlayerCode": response = PlayerCode(Read<PlayerCodeRequest>(json)); break;
                case "TransferProgress": response = TransferProgress(Read<TransferProgressRequest>(json)); break;
                case "TransferProgressWithFB": response = TransferProgressWithFB(Read<TransferProgressWithFBRequest>(json)); break;
                case "BindFacebook": response = BindFacebook(Read<BindFacebookRequest>(json)); break;
                case "EverydayReward": response = EverydayReward(Read<EverydayRewardRequest>(json)); break;
                case "SocksReward": response = SocksReward(Read<SocksRewardRequest>(json)); break;
                default: return null;
            }
            return JsonMapper.ToJson(response);
        }

        #region helpers

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        static T Reply<T>(T response, ProtoRequestBasic request, ErrorCode error = ErrorCode.None) where T : ProtoResponseBasic
        {
            response.resultCode = (int)(error == ErrorCode.None ? ResultCode.Succeed : ResultCode.Failure);
            response.errorCode = (int)error;
            response.playerGUID = request.playerGUID;
            response.token = request.token;
            return response;
        }

        Player GetPlayer(string guid)
        {
            Player player;
            if (guid == null || guid == "None")
            {
                guid = Guid.NewGuid().ToString("N");
            }
            if (!players.TryGetValue(guid, out player))
            {
                player = new Player();
                player.guid = guid;
                player.data.vit = (int)constant["staminaMax"];
                player.data.playerName = string.Empty;
                player.data.lastStaminaTime = Now();
                player.data.playerSkinId = (int)constant["playerSkin"];
                player.data.ownSkin.Add(player.data.playerSkinId);
                players.Add(guid, player);
            }
            return player;
        }

        Level GetLevel(string guid)
        {
            Level level;
            return guid != null && levels.TryGetValue(guid, out level) ? level : null;
        }

        /// <summary>A copy of the level's summary as the asking player sees it.</summary>
        ELevelData View(Level level, string playerGUID, bool withJson)
        {
            ELevelData copy = JsonMapper.ToObject<ELevelData>(JsonMapper.ToJson(level.data));
            int state;
            copy.playerPassState = level.passState.TryGetValue(playerGUID ?? string.Empty, out state) ? state : StateNoPass;
            if (!withJson)
            {
                copy.levelDataJson = null;
            }
            return copy;
        }

        List<ELevelData> Page(IEnumerable<Level> list, string playerGUID, int skip)
        {
            return list.Skip(skip).Take((int)constant["findLevelMaxCount"]).Select(l => View(l, playerGUID, false)).ToList();
        }

        Level Save(Player player, string guid, string json, string name, int levelType, int bgSkinId)
        {
            Level level = GetLevel(guid);
            if (level == null || level.data.playerGUID != player.guid)
            {
                level = new Level();
                level.data = new ELevelData();
                level.data.levelGUID = Guid.NewGuid().ToString("N");
                level.data.playerGUID = player.guid;
                level.data.levelStatus = StateNoPass;
                levels.Add(level.data.levelGUID, level);
            }
            level.data.levelOwner = player.data.playerName;
            level.data.levelDataJson = json;
            level.data.levelName = name;
            level.data.levelType = levelType;
            level.data.bgSkinId = bgSkinId;
            level.data.updateTime = Now();
            return level;
        }

        void GiveItem(Player player, int item, int count)
        {
            if (item == ItemStamina)
            {
                Regain(player);
                player.data.vit += count;
            }
            else if (item == ItemCoin)
            {
                player.data.coins += count;
            }
            else if (item == ItemHint)
            {
                player.data.hintCount += count;
            }
        }

        void GiveItems(Player player, JsonData items, JsonData counts)
        {
            for (int i = 0; i < items.Count; i++)
            {
                GiveItem(player, (int)items[i], (int)counts[i]);
            }
        }

        /// <summary>The level's normal reward, and its perfect reward the first time it is done perfectly.</summary>
        void PassStory(Player player, int levelID, bool isPerfect, int useBlock)
        {
            StoryLevelData story = player.data.passStoryLevel.Find(s => s.levelID == levelID);
            if (story == null)
            {
                story = new StoryLevelData();
                story.levelID = levelID;
                story.passGrade = useBlock;
                player.data.passStoryLevel.Add(story);
            }
            JsonData config;
            if (storyLevels.TryGetValue(levelID, out config))
            {
                GiveItems(player, config["normalRewardType"], config["normalRewardAmount"]);
                if (isPerfect && story.levelState < TrophyPrefect + 1)
                {
                    GiveItems(player, config["perfectRewardType"], config["perfectRewardAmount"]);
                }
            }
            story.levelState = Math.Max(story.levelState, (isPerfect ? TrophyPrefect : TrophyPass) + 1);
            AddRecently(player, levelID.ToString(), RecentlyStory, string.Empty, string.Empty);
            story.passGrade = Math.Min(story.passGrade, useBlock);
        }

        /// <summary>
        /// Stamina regained since lastStaminaTime, as StaminaMgr counts it: one a staminaRecoverTime
        /// up to staminaMax; at the cap the clock starts anew from now.
        /// </summary>
        void Regain(Player player)
        {
            int max = (int)constant["staminaMax"];
            long step = (int)constant["staminaRecoverTime"] * 1000L, now = Now();
            long steps = player.data.vit >= max ? 0 : (now - player.data.lastStaminaTime) / step;
            player.data.vit = (int)Math.Min(Math.Max(player.data.vit, max), player.data.vit + steps);
            player.data.lastStaminaTime = player.data.vit >= max ? now : player.data.lastStaminaTime + steps * step;
        }

        /// <summary>One entry into a level: staminaCon, free while infinite, refused with no stamina left.</summary>
        bool SpendStamina(Player player)
        {
            Regain(player);
            if (player.infiniteVitEnd > Now())
            {
                return true;
            }
            if (player.data.vit <= 0)
            {
                return false;
            }
            player.data.vit = Math.Max(0, player.data.vit - (int)constant["staminaCon"]);
            return true;
        }

        /// <summary>
        /// The ad reward that PNComplete offers: ConstantConfig's, whose item AdsReward grants. A player
        /// with noAD is offered it too: AdsRewardPanel asks for it without a video.
        /// </summary>
        int AdsRewardType()
        {
            JsonData items = constant["adRewardType"];
            return items.Count > 0 ? AdsRewardTypeOfItem[(int)items[0]] : 0;
        }

        /// <summary>The reward of arriving at a cleared or open level, taken once.</summary>
        bool ArrivedReward(Player player, int levelID)
        {
            JsonData config;
            if (!Snapshot(player).passStoryLevel.Exists(s => s.levelID == levelID) || !player.arrivedReward.Add(levelID))
            {
                return false;
            }
            if (storyLevels.TryGetValue(levelID, out config) && (int)config["arrivedReward"] > 0)
            {
                player.data.coins += (int)config["arrivedReward"];
            }
            return true;
        }

        void AddRecently(Player player, string levelID, int type, string levelName, string playerName)
        {
            RecentlyPlayedInfo info = new RecentlyPlayedInfo();
            info.levelID = levelID;
            info.recentlyType = type;
            info.levelName = levelName;
            info.playerName = playerName;
            player.data.recentlyLevel.Add(info);
            if (player.data.recentlyLevel.Count > RecentlyCount)
            {
                player.data.recentlyLevel.RemoveAt(0);
            }
        }

        /// <summary>
        /// The player's data as the login hands it on: stamina regained until now, the time left of
        /// infinite stamina, and beside the cleared levels the open ones (UnLock): the start level and
        /// the level after each cleared one, as RTDataManager and LevelCtrl open them.
        /// </summary>
        PlayerData Snapshot(Player player)
        {
            Regain(player);
            player.data.systemCurrTime = Now();
            player.data.infiniteVitSurplusTime = Math.Max(0, player.infiniteVitEnd - player.data.systemCurrTime);
            PlayerData copy = JsonMapper.ToObject<PlayerData>(JsonMapper.ToJson(player.data));
            List<int> open = new List<int> { (int)stages[StartStage]["startLevel"] };
            open.AddRange(player.data.passStoryLevel.Where(s => storyLevels.ContainsKey(s.levelID)).Select(s => (int)storyLevels[s.levelID]["nextLevel"]));
            foreach (int id in open.Distinct().Where(id => storyLevels.ContainsKey(id) && !copy.passStoryLevel.Exists(s => s.levelID == id)))
            {
                StoryLevelData unlocked = new StoryLevelData();
                unlocked.levelID = id;
                unlocked.levelState = TrophyUnLock + 1;
                copy.passStoryLevel.Add(unlocked);
            }
            copy.passStoryLevel.ForEach(s => s.isGetArrivedReward = player.arrivedReward.Contains(s.levelID));
            return copy;
        }

        #endregion

        #region player

        LoginResponse Login(LoginRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            request.playerGUID = player.guid;
            player.data.syncData.Clear();
            SyncGameData sync = string.IsNullOrEmpty(request.syncGameData) ? null : Read<SyncGameData>(request.syncGameData);
            if (sync != null)
            {
                foreach (SyncDataResponse behavior in sync.syncBehavior)
                {
                    ApplyBehavior(player, behavior);
                }
            }
            LoginResponse response = Reply(new LoginResponse(), request);
            response.token = Guid.NewGuid().ToString("N");
            response.playerData = Snapshot(player);
            return response;
        }

        /// <summary>One action the client did offline (SyncDataManager.SendBehavior).</summary>
        void ApplyBehavior(Player player, SyncDataResponse behavior)
        {
            List<string> param = behavior.param;
            switch ((BehaviorType)behavior.behaviorType)
            {
                case BehaviorType.EnterLevel:
                    SpendStamina(player);
                    break;
                case BehaviorType.HintLevel:
                    player.data.hintCount = Math.Max(0, player.data.hintCount - 1);
                    break;
                case BehaviorType.AlterName:
                    player.data.playerName = param[0];
                    break;
                case BehaviorType.ClearingLevel:
                    PassStory(player, int.Parse(param[0]), bool.Parse(param[1]), int.Parse(param[2]));
                    break;
                case BehaviorType.GetLevelAward:
                    ArrivedReward(player, int.Parse(param[0]));
                    break;
                case BehaviorType.SaveLeve:
                    // The level JSON comes gzipped and base64-encoded (the client reads both forms);
                    // the answer maps the local GUID to the new one.
                    Level level = Save(player, param[0], param[1], param[2], int.Parse(param[3]), 0);
                    SyncDataResponse mapped = new SyncDataResponse();
                    mapped.behaviorType = behavior.behaviorType;
                    mapped.param.Add(param[0]);
                    mapped.param.Add(level.data.levelGUID);
                    player.data.syncData.Add(mapped);
                    break;
                case BehaviorType.AlaterLevelName:
                    Level named = GetLevel(param[0]);
                    if (named != null && named.data.playerGUID == player.guid)
                    {
                        named.data.levelName = param[1];
                    }
                    break;
                case BehaviorType.DeleteCusLevel:
                    Level deleted = GetLevel(param[0]);
                    if (deleted != null && deleted.data.playerGUID == player.guid)
                    {
                        levels.Remove(param[0]);
                    }
                    break;
            }
        }

        AlterPlayerNameResponse AlterPlayerName(AlterPlayerNameRequest request)
        {
            GetPlayer(request.playerGUID).data.playerName = request.playerName;
            return Reply(new AlterPlayerNameResponse(), request);
        }

        ChangePlayerSkinResponse ChangePlayerSkin(ChangePlayerSkinRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            if (!player.data.ownSkin.Contains(request.skinID))
            {
                player.data.ownSkin.Add(request.skinID);
            }
            player.data.playerSkinId = request.skinID;
            return Reply(new ChangePlayerSkinResponse(), request);
        }

        ShopBuyResponse ShopBuy(ShopBuyRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            // Real-money rows are paid in the store, not here; coin rows from the coins kept here.
            List<JsonData> rows = request.buyIDs.Where(shop.ContainsKey).Select(id => shop[id]).ToList();
            if (rows.Exists(r => (int)r["pricetype"] == PriceRMB) || rows.Where(r => (int)r["pricetype"] == PriceCoin).Sum(r => (int)r["price"]) > player.data.coins)
            {
                return Reply(new ShopBuyResponse(), request, ErrorCode.ClientDataException);
            }
            ShopBuyResponse response = Reply(new ShopBuyResponse(), request);
            foreach (int id in request.buyIDs)
            {
                JsonData config;
                if (shop.TryGetValue(id, out config))
                {
                    if ((int)config["pricetype"] == PriceCoin)
                    {
                        player.data.coins -= (int)config["price"];
                    }
                    int type = (int)config["type"];
                    GiveItem(player, type, (int)config["num"]);
                    if (type == ItemNoAds)
                    {
                        player.data.isAdsRemove = true;
                    }
                    else if (type == ItemInfiniteVit)
                    {
                        // As StaminaMgr.StaminaNoConfine: a running period grows, stamina is filled up.
                        player.infiniteVitEnd = Math.Max(player.infiniteVitEnd, Now()) + InfiniteVitMilliseconds;
                        Regain(player);
                        player.data.vit = Math.Max(player.data.vit, (int)constant["staminaMax"]);
                    }
                    else if (type == ItemSkin && !player.data.ownSkin.Contains((int)config["extraValue"][1]))
                    {
                        player.data.ownSkin.Add((int)config["extraValue"][1]);
                    }
                    if ((int)config["pricetype"] == PriceAds)
                    {
                        ShopCoolingTime cooling = player.data.shopCoolingTime.Find(c => c.shopId == id);
                        if (cooling == null)
                        {
                            cooling = new ShopCoolingTime();
                            cooling.shopId = id;
                            player.data.shopCoolingTime.Add(cooling);
                        }
                        cooling.finishTiem = response.adsCDTime = Now() + AdsCoolingMilliseconds;
                    }
                }
            }
            return response;
        }

        EverydayRewardResponse EverydayReward(EverydayRewardRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            player.data.coins += 300;
            player.data.hintCount += 5;
            EverydayRewardResponse response = Reply(new EverydayRewardResponse(), request);
            response.nextRewardTime = Now() + 24L * 3600 * 1000;
            return response;
        }

        SocksRewardResponse SocksReward(SocksRewardRequest request)
        {
            GetPlayer(request.playerGUID).data.coins += request.coni;
            return Reply(new SocksRewardResponse(), request);
        }

        #endregion

        #region story levels

        /// <summary>With no stamina left the entry fails with no error code: StaminaMgr opens the shop.</summary>
        StoryLevelEnterResponse StoryLevelEnter(StoryLevelEnterRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            StoryLevelEnterResponse response = Reply(new StoryLevelEnterResponse(), request);
            if (SpendStamina(player))
            {
                response.adsRewardType = AdsRewardType();
            }
            else
            {
                response.resultCode = (int)ResultCode.Failure;
            }
            response.playerStamina = player.data.vit;
            return response;
        }

        StoryLevelClearingResponse StoryLevelClearing(StoryLevelClearingRequest request)
        {
            PassStory(GetPlayer(request.playerGUID), request.levelID, request.isPerfect, request.useBlockCount);
            StoryLevelClearingResponse response = Reply(new StoryLevelClearingResponse(), request);
            response.adsRewardType = AdsRewardType();
            return response;
        }

        StoryLevelHintResponse StoryLevelHint(StoryLevelHintRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            StoryLevelHintResponse response = Reply(new StoryLevelHintResponse(), request, player.data.hintCount > 0 ? ErrorCode.None : ErrorCode.ClientDataException);
            player.data.hintCount = Math.Max(0, player.data.hintCount - 1);
            response.currHint = player.data.hintCount;
            return response;
        }

        AdsRewardResponse AdsReward(AdsRewardRequest request)
        {
            GiveItems(GetPlayer(request.playerGUID), constant["adRewardType"], constant["adRewardAmount"]);
            return Reply(new AdsRewardResponse(), request);
        }

        GetArrivedRewardResponse GetArrivedReward(GetArrivedRewardRequest request)
        {
            bool taken = ArrivedReward(GetPlayer(request.playerGUID), request.levelID);
            return Reply(new GetArrivedRewardResponse(), request, taken ? ErrorCode.None : ErrorCode.ClientDataException);
        }

        #endregion

        #region custom levels

        EMySpaceResponse MySpace(EMySpaceRequest request)
        {
            EMySpaceResponse response = Reply(new EMySpaceResponse(), request);
            foreach (Level level in levels.Values.Where(l => l.data.playerGUID == request.playerGUID))
            {
                response.myLevel.Add(View(level, request.playerGUID, true));
            }
            return response;
        }

        EInternetLevelResponse InternetLevel(EInternetLevelRequest request)
        {
            IEnumerable<Level> list = levels.Values.Where(l => l.published
                && (request.levelType == LevelTypeNull || l.data.levelType == request.levelType)
                && (request.levelTag == LevelTagAll || l.data.levelTag == request.levelTag)
                && (string.IsNullOrEmpty(request.filtrateName) || (l.data.levelName ?? string.Empty).Contains(request.filtrateName)));
            switch (request.cusType)
            {
                case 1: list = list.OrderByDescending(l => l.data.updateTime); break;
                case 2: list = list.OrderBy(l => l.data.passCount / (float)Math.Max(1, l.data.challengeCount)); break;
                default: list = list.OrderByDescending(l => l.data.likeCount); break;
            }
            EInternetLevelResponse response = Reply(new EInternetLevelResponse(), request);
            response.levelData = Page(list, request.playerGUID, request.currIndex);
            return response;
        }

        /// <summary>levelType 1: the collected levels, otherwise the recently played ones.</summary>
        EFindMySpaceMoreLevelResponse FindMore(EFindMySpaceMoreLevelRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            List<string> guids = request.levelType == 1 ? player.data.myCollectLevel : player.recently;
            EFindMySpaceMoreLevelResponse response = Reply(new EFindMySpaceMoreLevelResponse(), request);
            response.levelData = Page(guids.Select(GetLevel).Where(l => l != null), player.guid, request.skipIndex);
            return response;
        }

        EPullLevelJsonResponse PullLevelJson(EPullLevelJsonRequest request)
        {
            Level level = GetLevel(request.levelGUID);
            EPullLevelJsonResponse response = Reply(new EPullLevelJsonResponse(), request, level == null ? ErrorCode.LevelAbsent : ErrorCode.None);
            response.levelJsonData = level == null ? null : level.data.levelDataJson;
            return response;
        }

        ESaveLevelResponse SaveLevel(ESaveLevelRequest request)
        {
            Level level = Save(GetPlayer(request.playerGUID), request.levelGUID, request.levelDataJson, request.levelName, request.levelType, request.bgSkinId);
            ESaveLevelResponse response = Reply(new ESaveLevelResponse(), request);
            response.levelGUID = level.data.levelGUID;
            return response;
        }

        EAlterLevelNameResponse AlterLevelName(EAlterLevelNameRequest request)
        {
            Level level = GetLevel(request.levelGUID);
            if (level == null || level.data.playerGUID != request.playerGUID)
            {
                return Reply(new EAlterLevelNameResponse(), request, ErrorCode.LevelAbsent);
            }
            level.data.levelName = request.alterName;
            return Reply(new EAlterLevelNameResponse(), request);
        }

        EDeleteLevelResponse DeleteLevel(EDeleteLevelRequest request)
        {
            Level level = GetLevel(request.levelGUID);
            if (level == null || level.data.playerGUID != request.playerGUID)
            {
                return Reply(new EDeleteLevelResponse(), request, ErrorCode.LevelAbsent);
            }
            levels.Remove(request.levelGUID);
            return Reply(new EDeleteLevelResponse(), request);
        }

        EPublishLevelResponse PublishLevel(EPublishLevelRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            Level level = GetLevel(request.levelGUID);
            if (level == null || level.data.playerGUID != player.guid)
            {
                return Reply(new EPublishLevelResponse(), request, ErrorCode.LevelAbsent);
            }
            Save(player, request.levelGUID, request.levelDataJson, request.levelName, request.levelType, request.bgSkinId);
            level.data.levelTag = request.levelTag;
            level.data.levelStory = request.levelStory;
            level.data.cubeCount = request.passBlockCount;
            level.data.levelStatus = StateIssue;
            level.passState[player.guid] = StateIssue;
            level.published = true;
            return Reply(new EPublishLevelResponse(), request);
        }

        EChallengeLevelResponse ChallengeLevel(EChallengeLevelRequest request)
        {
            Level level = GetLevel(request.levelGUID);
            EChallengeLevelResponse response = Reply(new EChallengeLevelResponse(), request, level == null ? ErrorCode.LevelAbsent : ErrorCode.None);
            Player player = GetPlayer(request.playerGUID);
            if (level != null && !SpendStamina(player))
            {
                response.resultCode = (int)ResultCode.Failure;
            }
            else if (level != null)
            {
                level.data.challengeCount++;
                player.recently.Remove(request.levelGUID);
                player.recently.Insert(0, request.levelGUID);
                response.levelJsonData = level.data.levelDataJson;
                response.adsRewardType = AdsRewardType();
            }
            return response;
        }

        ELevelClearingResponse LevelClearing(ELevelClearingRequest request)
        {
            Level level = GetLevel(request.levelGUID);
            if (level == null)
            {
                return Reply(new ELevelClearingResponse(), request, ErrorCode.LevelAbsent);
            }
            ELevelClearingResponse response = Reply(new ELevelClearingResponse(), request);
            if (request.isPass)
            {
                Player player = GetPlayer(request.playerGUID);
                level.data.passCount++;
                AddRecently(player, level.data.levelGUID, RecentlyCustom, level.data.levelName, level.data.levelOwner);
                int state;
                level.passState.TryGetValue(request.playerGUID, out state);
                // ConstantConfig's rewards that EditorLevelCtrl puts on the result panel: the normal
                // one each clear, the perfect one (within the target cubes) the first time.
                GiveItems(player, constant["normalRewardType"], constant["normalRewardAmount"]);
                if (request.blockCount <= level.data.cubeCount && state < StateComplete)
                {
                    GiveItems(player, constant["perfectRewardType"], constant["perfectRewardAmount"]);
                }
                if (state != StateIssue)
                {
                    level.passState[request.playerGUID] = request.blockCount <= level.data.cubeCount ? StateComplete : StatePass;
                }
                if (level.data.playerGUID == request.playerGUID && level.data.levelStatus == StateNoPass)
                {
                    level.data.levelStatus = StatePass;
                }
                response.adsRewardType = AdsRewardType();
            }
            return response;
        }

        /// <summary>A player's like counts once.</summary>
        ELevelPraiseResponse LevelPraise(ELevelPraiseRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            Level level = GetLevel(request.levelGUID);
            if (level == null || player.data.myLikeLevel.Contains(request.levelGUID))
            {
                return Reply(new ELevelPraiseResponse(), request, level == null ? ErrorCode.LevelAbsent : ErrorCode.ClientDataException);
            }
            level.data.likeCount++;
            player.data.myLikeLevel.Add(request.levelGUID);
            return Reply(new ELevelPraiseResponse(), request);
        }

        ECollectLevelResponse CollectLevel(ECollectLevelRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            player.data.myCollectLevel.Remove(request.levelGUID);
            if (request.isCollect)
            {
                player.data.myCollectLevel.Insert(0, request.levelGUID);
            }
            return Reply(new ECollectLevelResponse(), request);
        }

        #endregion

        #region moving progress

        PlayerCodeResponse PlayerCode(PlayerCodeRequest request)
        {
            int code = random.Next(100000, 1000000);
            while (playerCodes.ContainsKey(code))
            {
                code = random.Next(100000, 1000000);
            }
            playerCodes[code] = new KeyValuePair<string, long>(GetPlayer(request.playerGUID).guid, Now() + 300 * 1000);
            PlayerCodeResponse response = Reply(new PlayerCodeResponse(), request);
            response.playerCode = code;
            response.remainingSecond = 300;
            return response;
        }

        TransferProgressRespons TransferProgress(TransferProgressRequest request)
        {
            KeyValuePair<string, long> owner;
            if (!playerCodes.TryGetValue(request.playerCode, out owner))
            {
                return Reply(new TransferProgressRespons(), request, ErrorCode.InvalidPlayerCode);
            }
            if (owner.Value < Now())
            {
                return Reply(new TransferProgressRespons(), request, ErrorCode.OverTime);
            }
            playerCodes.Remove(request.playerCode);
            TransferProgressRespons response = Reply(new TransferProgressRespons(), request);
            Player player = players[owner.Key];
            response.newGuid = response.playerGUID = player.guid;
            response.playerData = Snapshot(player);
            response.levelData = levels.Values.Where(l => l.data.playerGUID == player.guid).Select(l => View(l, player.guid, true)).ToList();
            return response;
        }

        TransferProgressWithFBRespons TransferProgressWithFB(TransferProgressWithFBRequest request)
        {
            string guid;
            if (request.fbId == null || !facebookPlayers.TryGetValue(request.fbId, out guid))
            {
                return Reply(new TransferProgressWithFBRespons(), request, ErrorCode.FacebookUnBind);
            }
            TransferProgressWithFBRespons response = Reply(new TransferProgressWithFBRespons(), request);
            Player player = players[guid];
            response.newGuid = response.playerGUID = guid;
            response.playerData = Snapshot(player);
            response.levelData = levels.Values.Where(l => l.data.playerGUID == guid).Select(l => View(l, guid, true)).ToList();
            return response;
        }

        BindFacebookResponse BindFacebook(BindFacebookRequest request)
        {
            Player player = GetPlayer(request.playerGUID);
            string other;
            if (facebookPlayers.TryGetValue(request.fbUserId, out other) && other != player.guid && !request.ignoreOtherBind)
            {
                return Reply(new BindFacebookResponse(), request, ErrorCode.AlreadyBindOtherAccount);
            }
            facebookPlayers[request.fbUserId] = player.guid;
            player.data.fbId = request.fbUserId;
            player.data.isLoginFacebook = true;
            return Reply(new BindFacebookResponse(), request);
        }

        #endregion
    }
}
