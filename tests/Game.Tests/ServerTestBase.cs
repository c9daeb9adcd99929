extern alias ServerStandIn;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Proto;
using UnityEngine;
using Utility;
using Xunit;
using GameServer = ServerStandIn::GameServerStandIn.GameServer;

namespace Game.Tests
{
    /// <summary>The game against the server stand-in, started in-process on a free loopback port.</summary>
    public abstract class ServerTestBase : GameTestBase
    {
        protected readonly GameServer server;
        protected readonly string serverFolder;

        protected ServerTestBase()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The shipped data, with a GameConfig.text that points at this server.
            string shipped = Application.streamingAssetsPath;
            string streaming = Path.Combine(dataDir, "StreamingAssets");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(streaming, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.WriteAllText(Path.Combine(streaming, "GameConfig.text"),
                "isOnline=true\nlogicServer=http://127.0.0.1:" + port + "\nassetServer=http://127.0.0.1:" + port + "\n");
            Application.streamingAssetsPath = streaming;
            serverFolder = Path.Combine(dataDir, "server");
            Directory.CreateDirectory(serverFolder);
            server = GameServer.Start(port, serverFolder, Path.Combine(shipped, "config"));
            bool loaded = false;
            Singleton<GameConfigManager>.Instance.LoadConfig(() => loaded = true);
            Until(() => loaded);
        }

        public override void Dispose()
        {
            server.Stop();
            base.Dispose();
        }

        /// <summary>Frames until done; the unzip runs on a thread, so this also waits real time (10 s at most).</summary>
        protected static void Until(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                EngineLoop.Frame();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done());
        }

        /// <summary>One request; the response handed to its callback.</summary>
        protected static ProtoResponseBasic Send(Action<Action<ProtoResponseBasic>> send)
        {
            ProtoResponseBasic response = null;
            send(r => response = r);
            Until(() => response != null);
            return response;
        }

        /// <summary>A level saved and published on the server by another player, as that player's editor sends it.</summary>
        protected static CusLevelSaveInfo Publish(string owner, string name, LevelData data, CusLevelSaveInfo.LevelTag tag)
        {
            string me = Singleton<PlayerMgr>.Instance.playerGUID;
            Singleton<PlayerMgr>.Instance.playerGUID = owner;
            CusLevelSaveInfo level = new CusLevelSaveInfo();
            level.levelGUID = "[Local]" + name;
            level.levelName = name;
            level.levelData = data ?? ScriptableObject.CreateInstance<LevelData>();
            level.levelTag = tag;
            level.SerializeLeveLevelData();
            level.levelGUID = ((ESaveLevelResponse)Send(done => NetworkSendManager.Instance.SendSaveLevel(level, done))).levelGUID;
            Send(done => NetworkSendManager.Instance.SendIssueLevel(level, done));
            Singleton<PlayerMgr>.Instance.playerGUID = me;
            return level;
        }

        /// <summary>The start up to the main menu, played offline (UDPMain.OffLineGame, as its button).</summary>
        protected static UDPMain StartOffline()
        {
            UDPMain main = StartGame();
            main.gameObject.SendMessage("OffLineGame");
            Until(() => GameMgr.Instance.isLogin);
            return main;
        }

        /// <summary>The start as the host runs it, up to the welcome screen of the main menu.</summary>
        protected static UDPMain StartGame()
        {
            new GameObject("GameMgr").AddComponent<GameMgr>();
            UDPMain main = null;
            Until(() => (main = UIManager.Instance.GetPanelDecorator<UDPMain>()) != null);
            return main;
        }
    }
}
