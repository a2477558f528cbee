using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Ara.Tests
{
    /// <summary>
    /// The game as the start joins it: the server stand-in in the test's process on free loopback ports,
    /// a fresh data folder for PlayerPrefs, the start's scene builders, the first scene loaded, and the
    /// player loop stepped in fixed steps.
    /// </summary>
    public class Game : IDisposable
    {
        public const float StepTime = 1f / 30;

        public readonly GameServer.Server Server = new GameServer.Server();
        public readonly int HttpPort;
        public readonly int SocketPort;
        public readonly string DataPath;

        public Game(string transport = "tcp")
        {
            HttpPort = FreePort();
            SocketPort = FreePort();
            DataPath = Path.Combine(Path.GetTempPath(), "ara-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("ARA_DATA_PATH", DataPath);
            Server.Start(HttpPort, SocketPort);
            Restart();
            Scenes.Register("http://127.0.0.1:" + HttpPort + "/", transport);
            SceneManager.LoadScene(Scenes.First);
        }

        /// <summary>
        /// GamePara's statics as the program starts with them, the fight types' list copied: a type's
        /// initializer runs once in a process, so Restart puts these back itself.
        /// </summary>
        static readonly Dictionary<FieldInfo, object> StartStatics = new Dictionary<FieldInfo, object>();

        static Game()
        {
            foreach (var field in typeof(GamePara).GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                if (!field.IsLiteral)
                {
                    var types = field.GetValue(null) as List<string>;
                    StartStatics[field] = types != null ? new List<string>(types) : field.GetValue(null);
                }
            }
        }

        /// <summary>
        /// A fresh engine, as a new run of the program has: the objects are gone, GamePara's statics are as the
        /// program starts with them (the guide's "1Tutorial" fight type gone), and so are the handlers that the
        /// last run's objects left on FightController's static events.
        /// </summary>
        public static void Restart()
        {
            PlayerHost.Reset();
            foreach (var field in StartStatics)
            {
                var types = field.Value as List<string>;
                field.Key.SetValue(null, types != null ? new List<string>(types) : field.Value);
            }
            foreach (var field in typeof(FightController).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(null, null);
                }
            }
        }

        /// <summary>
        /// A port free for both TCP and UDP on loopback.
        /// </summary>
        static int FreePort()
        {
            while (true)
            {
                var tcp = new TcpListener(IPAddress.Loopback, 0);
                tcp.Start();
                int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
                tcp.Stop();
                try
                {
                    new UdpClient(port).Close();
                    return port;
                }
                catch (SocketException)
                {
                }
            }
        }

        /// <summary>
        /// Steps the loop until done() holds or the seconds of game time have passed; a short sleep a step
        /// lets the network threads answer.
        /// </summary>
        public bool Run(Func<bool> done, float seconds = 30)
        {
            for (float t = 0; t < seconds; t += StepTime)
            {
                if (done())
                {
                    return true;
                }
                PlayerHost.Step(StepTime);
                Thread.Sleep(10);
            }
            return done();
        }

        public void Wait(float seconds)
        {
            Run(() => false, seconds);
        }

        /// <summary>
        /// Runs until the object at the path is active in the hierarchy, and returns it.
        /// </summary>
        public GameObject Shown(string path, float seconds = 30)
        {
            GameObject go = null;
            Assert.True(Run(() => (go = Device.Find(path)) != null && go.activeInHierarchy, seconds), path + " is not shown");
            return go;
        }

        public void Click(string path)
        {
            Device.Click(Shown(path));
        }

        public void Type(string path, string text)
        {
            Device.Type(Shown(path), text);
        }

        public bool InScene(string name)
        {
            return SceneManager.GetActiveScene().name == name;
        }

        /// <summary>
        /// From the login screen to the main scene, as a player types and taps.
        /// </summary>
        public void Login(string account, string password)
        {
            Type("KLaunch/ZUITool/ACanvas/LoginWidget/accountInput", account);
            Type("KLaunch/ZUITool/ACanvas/LoginWidget/passWordInput", password);
            Click("KLaunch/ZUITool/ACanvas/LoginWidget/loginBtn");
            Assert.True(Run(() => InScene("mainScene")), "the main scene did not open");
        }

        public void Dispose()
        {
            PlayerHost.Reset();
            Server.Stop();
            Directory.Delete(DataPath, true);
        }
    }
}
