/*
 * Tests start the real game in a Game, drive it through the login screen, the register form, the
 * main screen and the settings, then check texts, PlayerPrefs, ZUserData and the server's answers.
 * Each test owns one Game in a using block and advances it with Run, Wait or Shown until a
 * condition holds. UI objects are found by hierarchy path, built from the prefixes below. The
 * helpers read open dialog texts and field texts, count incoming messages by method through a hook
 * on the main client, and make one call through ZServer and wait for its reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Ara.Tests
{
    /// <summary>
    /// Start-up, log in, register, the login notice, the main screen, settings, server pushes and resume,
    /// from the program's start against the server stand-in.
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// Each prefix ends with a slash so child names append directly, and Register nests inside
        /// the login widget, so a renamed node in the hierarchy breaks every path built on it.
        /// </summary>
        const string Login = "KLaunch/ZUITool/ACanvas/LoginWidget/";
        const string Register = Login + "registerWgt/";
        const string Main = "KLaunch/ZUITool/ACanvas/MainWidge/";

        /// <summary>
        /// The texts of the message dialogs (ZUITool.DialogOpen) now open.
        /// </summary>
        static List<string> Dialogs()
        {
            // GetComponentsInChildren without includeInactive skips inactive objects, so a dialog
            // that was closed by deactivating it no longer counts. The texts come in hierarchy
            // order, so Last() is the newest dialog only if new dialogs are appended at the end.
            return ZUITool.instance.SCanvas.GetComponentsInChildren<ZGameDialog>().Select(d => d.tipError.text).ToList();
        }

        static string Text(string path)
        {
            GameObject go = Device.Find(path);
            // Failing here with the path as the message names the missing node, instead of failing
            // later with a NullReferenceException.
            Assert.True(go != null, path);
            // GetComponents: GetComponent would grow one on a placeholder prefab's copy.
            var inputs = go.GetComponents<InputField>();
            // An input field returns its typed value; otherwise the first Text is used, and a node
            // with neither throws IndexOutOfRangeException.
            return inputs.Length > 0 ? inputs[0].text : go.GetComponents<Text>()[0].text;
        }

        /// <summary>
        /// Steps the loop with a short sleep a step, for the long waits of the heartbeat.
        /// </summary>
        static void Fast(float seconds)
        {
            // Accumulates StepTime until the total reaches seconds, so Fast(61) runs about 61 /
            // StepTime steps; for example, a StepTime of 0.02 gives roughly 3050 steps, and float
            // rounding can add one.
            for (float t = 0; t < seconds; t += Game.StepTime)
            {
                PlayerHost.Step(Game.StepTime);
                // Each step sleeps one millisecond, which gives other threads time between steps.
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Counts the server's replies and pushes that reach the main connection, by method.
        /// </summary>
        static Dictionary<string, int> CountReplies()
        {
            // Only messages that arrive after this call are counted; a caller restarts the count
            // with Clear, and the handler keeps filling the same dictionary.
            var counts = new Dictionary<string, int>();
            // The handler is never removed, so it sees the raw bytes of every message for the rest
            // of this game.
            KServer.current.manager.client.OnPreRecive += (client, bytes) =>
            {
                Hashtable ht;
                using (var reader = new WelviTor.VelritecStreamReader(bytes, 0))
                {
                    ht = (Hashtable)reader.ReadObject();
                }
                // A message without a string under (byte)1 is counted under the empty name rather
                // than throwing.
                string name = (ht[(byte)1] as string) ?? "";
                // Replies carry a name of the form CALLBACK_<method>_<n>, and pushes carry the
                // bare method name. For example, "CALLBACK_MLogin_1" splits into CALLBACK, MLogin
                // and 1, and counts as MLogin. A method name that itself contains an underscore
                // would be cut at that underscore.
                string method = name.StartsWith("CALLBACK_") ? name.Split('_')[1] : name;
                // The first message of a method stores 1, and each later one adds 1.
                counts[method] = (counts.TryGetValue(method, out int n) ? n : 0) + 1;
            };
            return counts;
        }

        static int Count(Dictionary<string, int> counts, string method)
        {
            // A method never seen reads as 0, so a test can assert that something was not sent.
            return counts.TryGetValue(method, out int n) ? n : 0;
        }

        /// <summary>
        /// A call through the game's ZServer, run to its reply.
        /// </summary>
        static object Call(Game game, string method, params object[] parameters)
        {
            // int.MinValue stands for "no reply yet". The callback overwrites it, and Run polls
            // until it has changed.
            int code = int.MinValue;
            object reply = null;
            ZServer.instance.CallWithoutDialog(method, (c, r) => { code = c; reply = r; }, parameters);
            // The wait is limited to 12 in Run's units. The code must then be 0, so a server error
            // fails the test here, and the reply is returned only on success.
            Assert.True(game.Run(() => code != int.MinValue, 12), method + " got no reply");
            Assert.Equal(0, code);
            return reply;
        }

        [Fact]
        public void StartUp_LoadingFollowsProgress_LoginShowsStoredAccountAndVersion()
        {
            using (var game = new Game())
            {
                // The account a former login stored on the device.
                PlayerPrefs.SetString("acc_id", "test2");
                PlayerPrefs.SetString("acc_pass", "123456");
                var progress = new List<float>();
                // Every step that finds a LoadingWidget records its slider value, until the login
                // button is active.
                Assert.True(game.Run(() =>
                {
                    var loading = UnityEngine.Object.FindObjectOfType<LoadingWidget>();
                    if (loading != null)
                    {
                        progress.Add(loading.slider.value);
                    }
                    GameObject login = Device.Find(Login + "loginBtn");
                    return login != null && login.activeInHierarchy;
                }), "the login screen did not open");
                Assert.True(game.InScene("loginScene"));
                // At least three distinct values and a maximum of at least 0.4 show that the
                // slider moved in steps during loading. The loop below then checks that no sample
                // is lower than the one before it.
                Assert.True(progress.Distinct().Count() >= 3 && progress.Max() >= 0.4f, "the slider did not follow the loading");
                for (int i = 1; i < progress.Count; i++)
                {
                    Assert.True(progress[i] >= progress[i - 1], "the slider went back");
                }
                Assert.Equal("test2", Text(Login + "accountInput"));
                Assert.Equal("123456", Text(Login + "passWordInput"));
                Assert.Equal("此版本仅供测试: v" + GamePara.VERSION, Text(Login + "versionLabel"));
            }
        }

        [Fact]
        public void Notice_ShowsNewText_SameTextOnlyWhenAll()
        {
            using (var game = new Game())
            {
                // The notice opens by itself at start-up, without any click.
                GameObject label = game.Shown("KLaunch/ZUITool/SCanvas/NoticeDialog(Clone)/label");
                string notice = label.GetComponent<Text>().text;
                Assert.StartsWith("欢迎来到测试服", notice);
                // The shown text is stored under "notic", which is what the later request compares
                // against.
                Assert.Equal(notice, PlayerPrefs.GetString("notic"));

                game.Click("KLaunch/ZUITool/SCanvas/NoticeDialog(Clone)/closeBtn");
                Assert.True(game.Run(() => !Device.Find("KLaunch/ZUITool/SCanvas/NoticeDialog(Clone)").activeSelf, 2));

                // The same notice again: nothing opens, unless all of it is asked for.
                ZUITool.instance.OpenNoticeDialog(false);
                // The one-second wait gives a dialog time to appear if it were going to, so the
                // empty check that follows means something.
                game.Wait(1);
                Assert.Empty(ZUITool.instance.SCanvas.GetComponentsInChildren<NoticeDialog>());
                // Passing true opens the notice even though its text equals the stored one.
                ZUITool.instance.OpenNoticeDialog(true);
                Assert.True(game.Run(() => ZUITool.instance.SCanvas.GetComponentsInChildren<NoticeDialog>().Length == 1, 5));
                Assert.Equal(notice, ZUITool.instance.SCanvas.GetComponentInChildren<NoticeDialog>().label.text);
            }
        }

        [Fact]
        public void LogIn_ChecksFieldsAndPassword_ThenOpensMainWithUserData()
        {
            using (var game = new Game())
            {
                game.Click(Login + "loginBtn");
                // With both fields empty, exactly one dialog opens, for the account, and the
                // password is not checked yet.
                Assert.Equal(new[] { "账号不能为空" }, Dialogs());
                game.Type(Login + "accountInput", "test2");
                game.Click(Login + "loginBtn");
                // Contains, not Equal, because the first dialog is still open.
                Assert.Contains("密码不能为空", Dialogs());

                game.Type(Login + "passWordInput", "wrong1");
                game.Click(Login + "loginBtn");
                Assert.True(game.Run(() => Dialogs().Contains("账号或密码错误"), 10), "no message for a wrong password");
                game.Wait(1);
                Assert.True(game.InScene("loginScene"));
                // Three dialogs are expected: the two field messages and the wrong-password one.
                // Any extra error dialog raised by the failed request would fail the test here.
                Assert.Equal(3, Dialogs().Count);
                // The waiting mask shown during the request must be gone after a failure.
                Assert.False(Device.Find("KLaunch/ZUITool/SCanvas/WaitingMask(Clone)").activeSelf, "the mask stays up");

                game.Login("test2", "123456");
                // A successful login overwrites the stored account and loads the user, formations,
                // roles and role template.
                Assert.Equal("test2", PlayerPrefs.GetString("acc_id"));
                Assert.Equal(KServer.current.userId, ZUserData.instance.userId);
                Assert.NotEmpty(ZUserData.instance.GetFormations());
                Assert.NotEmpty(ZUserData.instance.GetAllRoles());
                Assert.NotNull(GamePara.roleTemplate);
            }
        }

        [Fact]
        public void LogIn_ServerUnreachable_OneFailureAndTheScreenStaysUsable()
        {
            using (var game = new Game())
            {
                game.Shown(Login + "loginBtn");
                // Loopback port 1 is used as a target where no HTTP server listens, so the login
                // request fails to connect.
                KServer.current.mainServer.mainAddress = "http://127.0.0.1:1/";
                game.Type(Login + "accountInput", "test2");
                game.Type(Login + "passWordInput", "123456");
                game.Click(Login + "loginBtn");
                Assert.True(game.Run(() => Dialogs().Contains("网络连接失败"), 10), "no network message");
                game.Wait(1);
                // The failure raises only the network message, without a generic error dialog
                // beside it.
                Assert.DoesNotContain("未知错误", Dialogs());
                Assert.False(Device.Find("KLaunch/ZUITool/SCanvas/WaitingMask(Clone)").activeSelf, "the mask stays up");
                Assert.True(game.InScene("loginScene"));
                // A call over the main server's rpc fails the same way, and still answers.
                CzfRequest call = KServer.current.mainServer.InvokWithoutError("GetUser");
                Assert.True(game.Run(() => call.complate, 10), "the failed call did not answer");
                Assert.Equal(-2, call.code);
            }
        }

        [Fact]
        public void Register_ChecksFields_TakenAccountAndName_NewAccountEntersMain()
        {
            using (var game = new Game())
            {
                game.Shown(Login + "registerBtn");
                // The register form starts hidden and opens from the login screen's register
                // button.
                Assert.False(Device.Find(Login + "registerWgt").activeSelf);
                game.Click(Login + "registerBtn");
                // Submitting the empty form sets all three check labels in one click.
                game.Click(Register + "registerBtn");
                Assert.Equal("昵称不能为空", Text(Register + "checkNameBg/checkName"));
                Assert.Equal("账号不符合规定", Text(Register + "checkAccountBg/checkAccount"));
                Assert.Equal("密码不符合规定", Text(Register + "checkPasswordBg/checkPassword"));

                // Eight characters is over the five-character nickname limit, and "abc" and "123"
                // are each under the six-character minimum.
                game.Type(Register + "nickName", "十二三四五六七八");
                game.Type(Register + "account", "abc");
                game.Type(Register + "password", "123");
                game.Click(Register + "registerBtn");
                Assert.Equal("昵称不得超过5个字符", Text(Register + "checkNameBg/checkName"));
                Assert.Equal("账号不得少于6字符", Text(Register + "checkAccountBg/checkAccount"));
                Assert.Equal("密码不得少于6字符", Text(Register + "checkPasswordBg/checkPassword"));

                // Another player took the account "taken01" a moment ago.
                using (var http = new System.Net.Http.HttpClient())
                {
                    var form = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { { "account", "taken01" }, { "password", "123456" }, { "name", "别人" }, { "version", GamePara.VERSION } });
                    // The account is registered over HTTP on the game's port, outside the UI, so
                    // the form meets an account that already exists.
                    Assert.True(http.PostAsync("http://127.0.0.1:" + game.HttpPort + "/user/register", form).Result.IsSuccessStatusCode);
                }
                game.Type(Register + "nickName", "新玩家");
                game.Type(Register + "account", "taken01");
                game.Type(Register + "password", "123456");
                game.Click(Register + "registerBtn");
                Assert.True(game.Run(() => Text(Register + "checkAccountBg/checkAccount") == "账号已注册", 10));
                // The account check's background is shown along with its text.
                Assert.True(Device.Find(Register + "checkAccountBg").activeSelf);

                // The password from before stays in its field. This nickname is the one the test2
                // account shows on the main screen, so the name check fails instead.
                game.Type(Register + "nickName", "测试员二");
                game.Type(Register + "account", "newplayer1");
                game.Click(Register + "registerBtn");
                Assert.True(game.Run(() => Text(Register + "checkNameBg/checkName") == "昵称已存在", 10));
                // The account error is hidden once the account is free, leaving only the name
                // error.
                Assert.False(Device.Find(Register + "checkAccountBg/checkAccount").activeInHierarchy);

                // A free nickname with the free account completes the registration and opens the
                // main scene.
                game.Type(Register + "nickName", "新玩家");
                game.Click(Register + "registerBtn");
                Assert.True(game.Run(() => game.InScene("mainScene")), "the main scene did not open");
                game.Shown(Main + "playerName");
                Assert.Equal("新玩家", HashtableTool.GetVal<string>(ZUserData.instance.GetUser(), "name"));
            }
        }

        [Fact]
        public void MainScreen_ShowsUser_Heroes_Online_ClosedFeatures()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                // Waits until goldCount exists and has text, because its value is filled in after
                // the scene opens.
                Assert.True(game.Run(() => Device.Find(Main + "goldCount") != null && Text(Main + "goldCount") != ""), "the main screen did not load");
                Assert.Equal("1500", Text(Main + "goldCount"));
                Assert.Equal("100", Text(Main + "diamandCount"));
                Assert.Equal("测试员二", Text(Main + "playerName"));
                Assert.Equal("Lv.1", Text(Main + "playerLv"));
                Assert.Equal("0", Text(Main + "point"));
                // The online count is 1 because this client is the only one logged in.
                Assert.True(game.Run(() => Text(Main + "olPlayer") == "1", 5), "no online count");
                Assert.True(game.Run(() => Text(Main + "noticeMarquee/noticeLabel").StartsWith("欢迎来到测试服"), 5), "no notice marquee");
                var rolePos = ZWidget<BaseWidget>.instance.rolePos;
                // Each child of rolePos is named by a role id, and the sequence must match
                // GetAllRoles one for one, in the same order.
                Assert.Equal(ZUserData.instance.GetAllRoles().Select(r => HashtableTool.GetVal<int>(r, "roleid").ToString()),
                    Enumerable.Range(0, rolePos.childCount).Select(i => rolePos.GetChild(i).name));

                foreach (string button in new[] { "SocialBtn/btn", "FriendBtn/btn", "mailBtn", "addGoldBtn", "challengeBtn" })
                {
                    // Each closed feature's button must add exactly one dialog, and that dialog
                    // must carry the closed-feature message.
                    int before = Dialogs().Count;
                    game.Click(Main + button);
                    Assert.Equal("功能未开放", Dialogs().Last());
                    Assert.Equal(before + 1, Dialogs().Count);
                }
                Assert.True(ZWidget<MainWidge>.instance.gameObject.activeSelf);
            }
        }

        [Fact]
        public void Settings_StoreSoundMusicAndControlOnTheServer()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                // MainWidge wires its buttons once it has opened.
                game.Wait(1);
                Assert.False(Device.Find(Main + "settingWidget").activeSelf);
                game.Click(Main + "settingBtn");
                game.Wait(0.5f);
                var setting = ZWidget<MainWidge>.instance.settingWidget;
                // The failure message joins the three toggle states, so it shows which toggle
                // started off.
                Assert.True(setting.soundEffect.isOn && setting.music.isOn && setting.controlModel.isOn, "" + setting.soundEffect.isOn + setting.music.isOn + setting.controlModel.isOn);

                game.Click(Main + "settingWidget/soundEffect");
                // A default of 1 means an unset key reads as on, so 0 proves that the click wrote
                // the pref. Turning the sound effects off leaves the music playing, as the check
                // after the wait shows.
                Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
                Assert.False(ZUserData.instance.Sound);
                game.Wait(0.5f);
                Assert.True(ZSoundTool.instance.music.isPlaying);
                game.Click(Main + "settingWidget/music");
                // Only the music toggle stops the music, and it stores its own pref.
                Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
                Assert.False(ZSoundTool.instance.music.isPlaying);

                // Clicking controlModel1 turns controlModel off and sets control to 1 both in the
                // local user and on the server, read back through GetUser.
                game.Click(Main + "settingWidget/controlModel1");
                Assert.False(setting.controlModel.isOn);
                Assert.Equal(1, HashtableTool.GetVal<int>(ZUserData.instance.GetUser(), "control"));
                Assert.Equal(1, HashtableTool.GetVal<int>((Hashtable)Call(game, "GetUser"), "control"));
                game.Click(Main + "settingWidget/controlModel");
                // Clicking controlModel sets control back to 0 on the server.
                Assert.Equal(0, HashtableTool.GetVal<int>((Hashtable)Call(game, "GetUser"), "control"));
            }
        }

        [Fact]
        public void Pushes_RefreshCoinAndGem_ChangeTheShownUser()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                game.Shown(Main + "goldCount");
                var mails = HashtableTool.ToList<Hashtable>(Call(game, "GetAllMail"));
                // First throws if no mail carries this title, which ends the test before the prize
                // call.
                int mailId = HashtableTool.GetVal<int>(mails.First(m => HashtableTool.GetVal<string>(m, "title") == "欢迎"), "id");
                // The reply is the mail; the user's coin and gem come by the pushes.
                Call(game, "GetMailPrize", mailId);
                // The half-second wait gives the pushes time to update ZUserData after the reply
                // has arrived.
                game.Wait(0.5f);
                // The user goes from the 1500 coins and 100 gems seen on the main screen to 2000
                // and 120.
                Assert.Equal(2000, HashtableTool.GetVal<int>(ZUserData.instance.GetUser(), "coin"));
                Assert.Equal(120, HashtableTool.GetVal<int>(ZUserData.instance.GetUser(), "gem"));
                // Load refills the widget from ZUserData before its labels are read.
                ZWidget<MainWidge>.instance.Load();
                Assert.Equal("2000", Text(Main + "goldCount"));
                Assert.Equal("120", Text(Main + "diamandCount"));
            }
        }

        /// <summary>
        /// Another device logs in to the same account: the server tells the game CloseCon on its
        /// connection, which closes, and the game returns to the login screen.
        /// </summary>
        [Fact]
        public void Push_CloseCon_ClosesTheConnectionAndReturnsToLogin()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                game.Shown(Main + "goldCount");
                bool closed = false;
                // The hook is attached before the second login, so the close that follows is seen.
                KServer.current.manager.client.OnClose += client => closed = true;

                using (var other = new TcpClient())
                {
                    // A separate raw TCP client connects to the game's socket port and logs in to
                    // the same user id.
                    other.Connect(IPAddress.Loopback, game.SocketPort);
                    // The call is a Hashtable keyed by bytes: 1 is the method, 0 the arguments, 4
                    // a tick stamp, and 2 the callback name, in the same shape that CountReplies
                    // parses.
                    var call = new Hashtable { { (byte)1, "MLogin" }, { (byte)0, new object[] { KServer.current.userId } }, { (byte)4, DateTime.Now.Ticks }, { (byte)2, "CALLBACK_MLogin_1" } };
                    byte[] bytes;
                    using (var writer = new WelviTor.VelritecStreamWriter(0))
                    {
                        bytes = writer.ObjectToBytes(call);
                    }
                    // Frames are a 4-byte length followed by the body. HostToNetworkOrder followed
                    // by GetBytes yields the length in big-endian order on any host.
                    byte[] length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(bytes.Length));
                    other.GetStream().Write(length, 0, 4);
                    other.GetStream().Write(bytes, 0, bytes.Length);

                    Assert.True(game.Run(() => Dialogs().Contains("账号在其他地方登录"), 10), "no CloseCon message");
                    // The game is already marked as logged out when the message shows, before the
                    // connection's close is seen.
                    Assert.False(GamePara.isLogin);
                    Assert.True(game.Run(() => closed, 5), "the connection did not close");
                    Assert.True(game.Run(() => game.InScene("loginScene")), "the login scene did not open");
                    game.Shown(Login + "accountInput");
                    Assert.Equal("test2", Text(Login + "accountInput"));
                    // The main screen's BaseWidget must be gone or inactive once the login scene
                    // is back.
                    Assert.False(ZWidget<BaseWidget>.instance != null && ZWidget<BaseWidget>.instance.gameObject.activeInHierarchy);
                }
            }
        }

        [Fact]
        public void Resume_SendsHeart_LogsInAgainWithoutReply_OneHeartbeatLoop()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                game.Shown(Main + "goldCount");
                // Counting starts after the login, so that login's own MLogin is not counted.
                var counts = CountReplies();

                // Losing and then regaining focus is the resume: with the connection up it sends
                // one Heart and no login.
                PlayerHost.SetFocus(false);
                PlayerHost.SetFocus(true);
                game.Wait(2);
                Assert.Equal(1, Count(counts, "Heart"));
                Assert.Equal(0, Count(counts, "MLogin"));

                // The connection dropped while the game was away: no reply, so it logs in again.
                KServer.current.manager.client.Close();
                PlayerHost.SetFocus(false);
                PlayerHost.SetFocus(true);
                // On a timeout, the message lists every count and every open dialog.
                Assert.True(game.Run(() => Count(counts, "MLogin") == 1 && Count(counts, "GetAllConfigs") == 1, 10), "no second login " + string.Join(",", counts.Select(kv => kv.Key + "=" + kv.Value)) + string.Join(",", Dialogs()));
                game.Wait(1);
                Assert.True(game.InScene("mainScene"));
                Assert.False(Device.Find("KLaunch/ZUITool/SCanvas/WaitingMask(Clone)").activeSelf, "the mask stays up");

                // One heartbeat a minute, not one per login.
                counts.Clear();
                // Just over a minute of steps must carry exactly one Heart. A second Heart would
                // mean that the second login started its own heartbeat loop.
                Fast(61);
                Assert.Equal(1, Count(counts, "Heart"));
                // The heartbeat's answer keeps the online count at 1.
                Assert.Equal("1", Text(Main + "olPlayer"));
            }
        }
    }
}
