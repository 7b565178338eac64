using System;
using System.Collections.Generic;
using System.IO;
using Host;
using SpitfireApi;
using UnityEngine;
using Xunit;

// The game's managers are static singletons on one engine: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The server stand-in on 127.0.0.1 (a free port) for the whole test run, and a fresh game per test,
    /// each with a saves folder of its own, pointed at that server.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly SpitfireServer.Server Server = new SpitfireServer.Server();
        public readonly List<string> ServerLines = new List<string>();
        public static readonly string ResourcesRoot = FindResources();

        public GameFixture()
        {
            Server.Printed += line => { lock (ServerLines) { ServerLines.Add(line); } };
            Server.Start(0);
        }

        /// <summary>
        /// Starts the game from the host's scene; savesFolder null makes a new install.
        /// configure sees the scene before it wakes.
        /// </summary>
        public Session Start(string savesFolder = null, Action<Scene> configure = null, bool withServer = true)
        {
            savesFolder = savesFolder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Session session = new Session();
            session.Start(savesFolder, ResourcesRoot, scene =>
            {
                string url = withServer ? string.Format("http://127.0.0.1:{0}/api/", Server.Port) : "http://127.0.0.1:1/api/";
                EngineHost.SetSerializedField(SpitfireConfig.Instance, "_apiUrlOverride", url);
                configure?.Invoke(scene);
            });
            return session;
        }

        public void Dispose()
        {
            Server.Stop();
        }

        private static string FindResources()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "Resources", "Levels")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "Resources");
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
