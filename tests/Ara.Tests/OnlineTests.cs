using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Ara.Tests
{
    /// <summary>
    /// Matching, the online fight through the server stand-in, and the three transports.
    /// </summary>
    public class OnlineTests
    {
        const string Main = "KLaunch/ZUITool/ACanvas/MainWidge";
        const string Match = "KLaunch/ZUITool/ACanvas/MatchWidget";
        const string Hud = "KLaunch/ZUITool/ACanvas/GameWidget";

        /// <summary>
        /// 1v1 from the main screen: no one else waits, so after matchWaitSeconds the server fills the other side with a
        /// computer player that this client drives (RoleAI, index 1). Through the fight connection: MLogin, InRoom,
        /// ReadyProgress (the other side's progress shown), then the fight runs on the frames the server relays (they
        /// come on fightServer while FrameSync listens on manager.proto: one protocol object). A death goes up as UserDie
        /// (maxDeathCount 1) and the server's EndFight ends the fight, or it ends at normalFightTime as a draw; the
        /// settlement shows and its button returns to the main screen.
        /// </summary>
        [Fact]
        public void MatchAndFightAComputerPlayer()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                game.Wait(1);
                game.Click(Main + "/singleBtn");
                var dialog = game.Shown(Match + "/matchingDialog", 10).GetComponent<MatchDialog>();
                Assert.True(game.Run(() => dialog.time.text == "1", 5), "the time waited is not shown");
                var loading = game.Shown("KLaunch/ZUITool/SCanvas/MatchLoadingWgt", 60);
                Assert.True(game.Run(() => Device.Find("KLaunch/ZUITool/SCanvas/MatchLoadingWgt/playerTemp3/request").GetComponent<Text>().text == "100%", 10), "the other side's progress is not shown");
                var data = FightController.data;
                Assert.Equal("1v1", data["type"]);
                Assert.True(game.Run(() => FightController.current != null && FightController.current.showEntra, 60), "no frames came");
                Assert.False(loading.activeInHierarchy);
                var fight = FightController.current;
                RoleController me = fight.roleController;
                RoleController npc = fight.allRoles[HashtableTool.GetValList<int>(data, "npcIds")[0]];
                Assert.NotNull(npc.GetComponent<RoleAI>());

                // The computer player's hp held down (its runes heal it), so the first hit that reaches it ends the fight
                // through UserDie; a fight without a death ends at normalFightTime as a draw.
                Assert.True(game.Run(() =>
                {
                    npc.hpSlider.value = Mathf.Min(npc.hpSlider.value, 1);
                    return data.ContainsKey("isWin");
                }, 600), "no EndFight");
                int isWin = HashtableTool.GetVal<int>(data, "isWin", -1);
                Assert.Equal(npc.death ? 1 : me.death ? 0 : 2, isWin);
                Assert.Equal(FightController.roomId, HashtableTool.GetVal<int>(data, (byte)254, 0));
                Assert.NotNull(HashtableTool.GetVal<Hashtable>(data, "prize", null));
                foreach (Hashtable row in HashtableTool.GetVal<Hashtable>(data, "boxscore").Values)
                {
                    Assert.Equal(HashtableTool.GetVal<int>(row, "roleId"), HashtableTool.GetVal<int>(HashtableTool.GetValList<Hashtable>(row, "roles").Single(), "roleId"));
                }
                var settlement = game.Shown(Hud + "/settlementStartDialog", 20).GetComponent<SettlementStartDialog>();
                Assert.True(game.Run(() => settlement.bgBtn.interactable, 10));
                game.Click(Hud + "/settlementStartDialog/bgBtn");
                Assert.True(game.Run(() => game.InScene("mainScene") && MainWidge.instance != null && MainWidge.instance.gameObject.activeInHierarchy, 30), "not back on the main screen");
            }
        }

        /// <summary>
        /// 2v2 as test (500 points): the match screen's button matches, the server fills the three other places with
        /// computer players, and the fight ends when the other team's two are down (their hp held down as above) or at
        /// normalFightTime. The settlement leaves the points as they were ("2V2胜负不影响威望").
        /// </summary>
        [Fact]
        public void TwoVersusTwoToItsSettlement()
        {
            using (var game = new Game())
            {
                game.Login("test", "123456");
                game.Wait(1);
                game.Click(Main + "/manyMansBtn");
                game.Click(Match + "/matchBtn");
                Assert.True(game.Run(() => FightController.current != null && FightController.current.showEntra, 60), "no frames came");
                var data = FightController.data;
                Assert.Equal("2v2", data["type"]);
                var fight = FightController.current;
                var enemies = fight.allRoles.Values.Where(r => r.team != fight.roleController.team).ToList();
                Assert.Equal(2, enemies.Count);
                Assert.True(game.Run(() =>
                {
                    enemies.ForEach(r => r.hpSlider.value = Mathf.Min(r.hpSlider.value, 1));
                    return data.ContainsKey("isWin");
                }, 600), "no EndFight");
                Assert.Equal("0", game.Shown(Hud + "/settlementStartDialog/cupNum2", 20).GetComponent<Text>().text);
            }
        }

        /// <summary>
        /// Cancelling: the dialog sends cancel_matching and closes, the main screen comes back, and the server no longer
        /// holds the player waiting (past matchWaitSeconds check_matching still finds no room). 2v2 below 500 points
        /// shows the rule instead of the match screen.
        /// </summary>
        [Fact]
        public void CancelMatchingAndTheTwoVersusTwoRule()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                game.Wait(1);
                game.Click(Main + "/manyMansBtn");
                Assert.True(game.Run(() => Device.Show().Exists(s => s.Contains("威望需达到500")), 5), "no 2v2 rule dialog");
                Assert.False(Device.Find(Match).activeInHierarchy);

                game.Click(Main + "/singleBtn");
                game.Shown(Match + "/matchingDialog", 10);
                // The friend list holds an entry for each friend it is given, and it is given none.
                game.Click(Match + "/friendBtn");
                game.Shown(Match + "/friendList");
                Assert.Equal(0, Device.Find(Match + "/friendList/friendTempPos01").transform.childCount);
                game.Wait(1);
                game.Click(Match + "/matchingDialog/concelMatchBtn");
                Assert.True(game.Run(() => !Device.Find(Match + "/matchingDialog").activeSelf && Device.Find(Main).activeInHierarchy, 10), "the dialog did not close to the main screen");
                System.Threading.Thread.Sleep(6000);
                var check = KServer.current.mainServer.MatchFightHert(KServer.current.userId);
                Assert.True(game.Run(() => check.complate, 10));
                Assert.Empty((Hashtable)check.data);
                Assert.False(game.InScene("fightScene3D 003"));
            }
        }

        /// <summary>
        /// Over each transport the log-in's calls, a call whose answer comes with pushes (a mail's prize: RefreshCoin
        /// updates the user's coins), the server's end of the connection reported as OnClose, and a connect to a port
        /// where nothing listens reported by its return code or, for RakNet's connect in the background, by OnClose.
        /// </summary>
        [Theory]
        [InlineData("tcp")]
        [InlineData("pridenor")]
        [InlineData("raknet")]
        public void TransportCarriesCallsAndPushes(string transport)
        {
            try
            {
                using (var game = new Game(transport))
                {
                    game.Login("test2", "123456");
                    var mails = ZServer.instance.Invok("GetAllMail");
                    Assert.True(game.Run(() => mails.complate, 10), "no answer to GetAllMail");
                    int mailId = 0;
                    foreach (Hashtable mail in (IEnumerable)mails.data)
                    {
                        if (HashtableTool.GetVal<string>(mail, "appendix", null).StartsWith("1,500"))
                        {
                            mailId = HashtableTool.GetVal<int>(mail, "id", 0);
                        }
                    }
                    int coin = HashtableTool.GetVal<int>(ZUserData.instance.GetUser(), "coin", 0);
                    var prize = ZServer.instance.Invok("GetMailPrize", mailId);
                    Assert.True(game.Run(() => prize.complate && HashtableTool.GetVal<int>(ZUserData.instance.GetUser(), "coin", 0) == coin + 500, 10), "the prize's RefreshCoin did not come");
                    Assert.Equal(0, prize.code);

                    bool closed = false;
                    KServer.current.manager.OnClose += client => closed = true;
                    game.Server.Stop();
                    // PrideNor learns of it when it next sends: the stopped server's port refuses it.
                    ZServer.instance.CallWithoutDialog("Heart", (code, data) => { });
                    Assert.True(game.Run(() => closed, 10), "the closed connection was not reported");

                    bool failed = false;
                    KServer.current.fightServer.OnClose += client => failed = true;
                    int result = KServer.current.fightServer.Connect("127.0.0.1", game.SocketPort);
                    Assert.True(result != 0 || game.Run(() => failed, 10), "the failed connect was not reported");
                    Assert.Equal(transport == "raknet", result == 0);
                }
            }
            finally
            {
                // CzfRakNetClient turns WelviTor's integers big-endian for the whole process.
                WelviTor.VelritecStreamReader.heightInt = true;
            }
        }
    }
}