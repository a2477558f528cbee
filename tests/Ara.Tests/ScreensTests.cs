/*
 * Drives the game's screens through the Game harness: each test logs in, opens a screen by calling
 * a method on an object found by its hierarchy path, then taps and types, asserting on texts and
 * on which objects are active. The helpers find objects by path, list a transform's children, and
 * read the user Hashtable kept by ZUserData; ServerUser fetches it again and waits for the reply.
 * SwitchUser ends the session to return to the login screen and signs in as the other account,
 * which the friend test needs. EndedFight builds a finished fight's data for the result screens,
 * while the last tests change a server config through reflection or load separate scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Ara.Tests
{
    /// <summary>
    /// The screens that only a prefab's button opens, and the small tools: logged in against the server
    /// stand-in, the start's call on a script (as the prefab's button would make it), then taps.
    /// </summary>
    public class ScreensTests
    {
        /// <summary>
        /// Path of the main screen under the canvas; the mail, chat and player-info screens are its
        /// children.
        /// </summary>
        const string Main = "KLaunch/ZUITool/ACanvas/MainWidge";
        /// <summary>
        /// Holder of the screens opened by calling them, a sibling of ACanvas.
        /// </summary>
        const string Screens = "KLaunch/ZUITool/Screens";

        /// <summary>
        /// Asserts the object exists, with its path in the message, before invoking the named
        /// method with an optional string argument.
        /// </summary>
        static void Call(string path, string method, string arg = null)
        {
            GameObject go = Device.Find(path);
            Assert.True(go != null, path + " is missing");
            Device.Call(go, method, arg);
        }

        /// <summary>
        /// Has no existence check, so a missing path ends in an exception instead of an assertion
        /// naming the path.
        /// </summary>
        static T Get<T>(string path) where T : Component
        {
            return Device.Find(path).GetComponent<T>();
        }

        /// <summary>
        /// Copies the children in sibling order into a new list, so later hierarchy changes leave
        /// it as it was; it is empty for a childless transform.
        /// </summary>
        static List<Transform> Children(string path)
        {
            Transform t = Device.Find(path).transform;
            var list = new List<Transform>();
            for (int i = 0; i < t.childCount; i++)
            {
                list.Add(t.GetChild(i));
            }
            return list;
        }

        /// <summary>
        /// False both for a missing object and for one whose parent is inactive, since
        /// activeInHierarchy is checked.
        /// </summary>
        static bool Active(string path)
        {
            GameObject go = Device.Find(path);
            return go != null && go.activeInHierarchy;
        }

        static Hashtable User()
        {
            return ZUserData.instance.GetUser();
        }

        /// <summary>
        /// The user as the server holds it now, fetched again through the game.
        /// </summary>
        static Hashtable ServerUser(Game game)
        {
            // The wait compares references: it ends once User() returns a different Hashtable
            // object than before, that is, once the reply has replaced the stored user, and it
            // fails after 10 seconds.
            Hashtable before = User();
            ZUserData.instance.FlushUserInfo();
            Assert.True(game.Run(() => User() != before, 10), "GetUser did not answer");
            return User();
        }

        static string ShownDialog()
        {
            // FindObjectOfType returns one active dialog or null, and which one is not defined
            // when several are open; the friend test uses FindObjectsOfType for that case.
            var dialog = UnityEngine.Object.FindObjectOfType<ZGameDialog>();
            return dialog == null ? null : dialog.tipError.text;
        }

        [Fact]
        public void MailListsReadsReceivesAndDeletes()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                string mail = Main + "/mailDialog";
                game.Shown(Main);
                Call(mail, "Open");
                // test2's mailbox is expected to hold three mails, with the first unread.
                Assert.True(game.Run(() => Children(mail + "/mailItemPos/m_Content").Count == 3, 10), "the mails are not listed");
                MailItem first = Children(mail + "/mailItemPos/m_Content")[0].GetComponent<MailItem>();
                Assert.Equal("欢迎", first.title.text);
                Assert.True(first.readNo.gameObject.activeSelf);

                // Coins read before receiving, so the assertion below can check a rise of exactly
                // 500.
                int coin = User().GetVal<int>("coin");
                Device.Click(first.mailBtn.gameObject);
                Assert.Equal("欢迎加入！这是给新玩家的见面礼。", Get<Text>(mail + "/mailItemText").text);
                Assert.False(first.readNo.gameObject.activeSelf);
                // Two attachments, the first worth 500, which matches the coin rise expected after
                // receiving.
                Assert.Equal(2, Children(mail + "/enclosure/m_Content").Count);
                Assert.Equal("500", Children(mail + "/enclosure/m_Content")[0].GetComponent<RewardItem>().rewardCount.text);

                game.Click(mail + "/receiveBtn");
                Assert.True(game.Run(() => User().GetVal<int>("coin") == coin + 500, 10), "the attachment was not received");
                // After receiving, the mail offers only delete.
                Assert.True(game.Run(() => Active(mail + "/deleteBtn") && !Active(mail + "/receiveBtn"), 5));

                game.Click(mail + "/deleteBtn");
                Assert.True(game.Run(() => Children(mail + "/mailItemPos/m_Content").Count == 2, 10), "the mail was not deleted");

                // Opened again, the list comes from the server: one fewer, and the notice mail without
                // attachments shows only delete.
                Call(mail, "Close");
                // A short wait between Close and Open lets the closing finish before the list is
                // built again.
                game.Wait(0.5f);
                Call(mail, "Open");
                Assert.True(game.Run(() => Children(mail + "/mailItemPos/m_Content").Count == 2 && Children(mail + "/mailItemPos/m_Content")[0].GetComponent<MailItem>().title.text == "技能碎片", 10));
                // The skill fragments taken, the login's refresh of the skills and the user still goes through.
                Device.Click(Children(mail + "/mailItemPos/m_Content")[0].GetComponent<MailItem>().mailBtn.gameObject);
                game.Click(mail + "/receiveBtn");
                Assert.True(game.Run(() => Active(mail + "/deleteBtn"), 5), "the fragments were not received");
                // Subscribed before the flush so the event cannot fire before the handler is
                // attached.
                bool refreshed = false;
                ZResTool.instance.OnSkillIdListChange += () => refreshed = true;
                // FlushUserInfo is handed over as the step to run after the merge infos arrive,
                // the same chain the login makes.
                ZUserData.instance.FlushMargeInfos(ZUserData.instance.FlushUserInfo);
                Assert.True(game.Run(() => refreshed, 10), "the skills were not refreshed");
                // The second row is the notice mail with no attachments: no enclosure and no
                // receive button.
                Device.Click(Children(mail + "/mailItemPos/m_Content")[1].GetComponent<MailItem>().mailBtn.gameObject);
                Assert.False(Active(mail + "/enclosure"));
                Assert.True(Active(mail + "/deleteBtn"));
                Assert.False(Active(mail + "/receiveBtn"));
            }
        }

        [Fact]
        public void FriendsApplyAgreePraiseDeleteAndRefuse()
        {
            using (var game = new Game())
            {
                string add = Screens + "/AddFriendDialog";
                game.Login("test", "123456");
                game.Shown(Main);
                // Two application rows, as a list would hold them: each goes once it is answered.
                GameObject applyRow = Device.Find(Screens + "/ApplyMessageBg");
                UnityEngine.Object.Instantiate(applyRow, applyRow.transform.parent, false).name = applyRow.name;
                Call(add, "Open");
                // Input that is not digits is rejected on the spot, with no server call, and the
                // message is read from the dialog.
                game.Type(add + "/friendInputField", "abc");
                game.Click(add + "/sureAddBtn");
                Assert.Equal("ID只能为数字", ShownDialog());
                // An id no player has: the server's refusal shows, and the dialog stays.
                game.Type(add + "/friendInputField", "99999");
                game.Click(add + "/sureAddBtn");
                // FindObjectsOfType because the earlier dialog may still be up, so ShownDialog
                // could return either one.
                Assert.True(game.Run(() => UnityEngine.Object.FindObjectsOfType<ZGameDialog>().Any(d => d.tipError.text == "用户不存在"), 10), "the refusal was not shown");
                Assert.True(Active(add));
                // Per SwitchUser's check, 10002 is test2's id, so this application goes from test
                // to test2.
                game.Type(add + "/friendInputField", "10002");
                game.Click(add + "/sureAddBtn");
                Assert.True(game.Run(() => !Active(add), 10), "the apply dialog did not close");

                SwitchUser(game, "test2");
                // Single asserts exactly one pending application, and its id 10001 is test's.
                Hashtable apply = ((object[])ServerUser(game)["applys"]).Cast<Hashtable>().Single();
                Assert.Equal(10001, apply.GetVal<int>("id"));
                // The row is filled with the name the server reported, so the loaded row matches
                // the application.
                string row = "{\"id\":10001,\"name\":\"" + apply["name"] + "\",\"head\":\"100006\",\"popularity\":0}";
                Call(Screens + "/ApplyMessageBg", "SetActive", "true");
                Call(Screens + "/ApplyMessageBg", "Load", row);
                game.Click(Screens + "/ApplyMessageBg/agreeBtn");
                // Unity's overloaded equality makes a destroyed object compare equal to null, so
                // this waits for the row to be destroyed.
                Assert.True(game.Run(() => applyRow == null, 10), "agreeing did not remove the row");
                Hashtable user = ServerUser(game);
                Assert.Empty((object[])user["applys"]);
                Assert.Equal(10001, ((object[])user["friends"]).Cast<Hashtable>().Single().GetVal<int>("id"));

                string friend = Screens + "/FriendMessageBg";
                Call(friend, "SetActive", "true");
                Call(friend, "Load", row);
                game.Click(friend + "/zanBtnBg");
                Assert.True(game.Run(() => Get<Text>(friend + "/fansCount").text == "1", 10), "the praise did not count");
                // After one praise the button is disabled, so the count cannot rise again from
                // this row.
                Assert.False(Get<Button>(friend + "/zanBtnBg").interactable);

                string mine = Screens + "/MyFriendTemp";
                Call(mine, "SetActive", "true");
                // The key is spelled "firendid", as the row's loader reads it.
                Call(mine, "Load", "{\"firendid\":10001,\"name\":\"x\",\"head\":\"100006\"}");
                game.Click(mine + "/deleteBtn");
                Assert.True(game.Run(() => Device.Find(mine) == null, 10), "deleting did not remove the row");
                Assert.Empty((object[])ServerUser(game)["friends"]);

                // test2 applies to test, and test refuses.
                Call(add, "Open");
                game.Type(add + "/friendInputField", "10001");
                game.Click(add + "/sureAddBtn");
                Assert.True(game.Run(() => !Active(add), 10));
                SwitchUser(game, "test");
                Assert.Single((object[])ServerUser(game)["applys"]);
                // Found again by path because the original row was destroyed; this is the copy
                // made at the start.
                applyRow = Device.Find(Screens + "/ApplyMessageBg");
                Call(Screens + "/ApplyMessageBg", "SetActive", "true");
                Call(Screens + "/ApplyMessageBg", "Load", "{\"id\":10002,\"name\":\"y\",\"head\":\"100006\",\"popularity\":0}");
                game.Click(Screens + "/ApplyMessageBg/refuseBtn");
                Assert.True(game.Run(() => applyRow == null, 10), "refusing did not remove the row");
                user = ServerUser(game);
                Assert.Empty((object[])user["applys"]);
                Assert.Empty((object[])user["friends"]);
            }
        }

        /// <summary>
        /// Back to the login screen as the game goes there when the server closes the session, and in
        /// as another account.
        /// </summary>
        static void SwitchUser(Game game, string account)
        {
            // Closing the connection from the client side sends the game to the login scene, the
            // same as a session the server ends.
            Call("KLaunch/KServer", "CloseCon", "bye");
            Assert.True(game.Run(() => game.InScene("loginScene") && Active("KLaunch/ZUITool/ACanvas/LoginWidget/loginBtn"), 20), "the login screen did not open");
            // A one-second wait after the login button shows, before the new login is typed.
            game.Wait(1);
            game.Login(account, "123456");
            Assert.True(game.Run(() => Active(Main), 20));
            // Confirms the account: test has id 10001 and test2 has 10002, the ids the friend test
            // uses.
            Assert.Equal(account == "test" ? 10001 : 10002, User().GetVal<int>("id"));
        }

        [Fact]
        public void ChatTabsSwitchAndSentLinesAreCut()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                string chat = Main + "/chatDialog";
                game.Shown(Main);
                Call(chat, "OpenChatDialog");
                game.Wait(0.5f);
                Assert.True(Active(chat + "/comprehensiveChat"));
                game.Click(chat + "/principalityChatBtn/btn");
                Assert.True(Active(chat + "/principalityChat"));
                Assert.False(Active(chat + "/comprehensiveChat"));
                Assert.False(Active(chat + "/friendChat"));

                // 21 characters, so the cut is visible: 10, then 10, then 1.
                game.Type(chat + "/inputField", "一二三四五六七八九十甲乙丙丁戊己庚辛壬癸子");
                game.Click(chat + "/sendBtn");
                // Sending clears the input field at once, before the line appears.
                Assert.Equal("", Get<InputField>(chat + "/inputField").text);
                Assert.True(game.Run(() => Children(chat + "/principalityChat/m_Content").Count == 1, 5), "the line is not in the open tab");
                var line = Children(chat + "/principalityChat/m_Content")[0].GetComponent<UserChatTemp>();
                // A line break is put after every 10 characters: characters 1–10, 11–20, then the
                // 21st alone.
                Assert.Equal("一二三四五六七八九十\n甲乙丙丁戊己庚辛壬癸\n子", line.userChatMessage.text);
                // The line goes only to the tab that was open when it was sent.
                Assert.Empty(Children(chat + "/comprehensiveChat/m_Content"));
            }
        }

        /// <summary>
        /// A 1v1 fight's end as FightController leaves it: the match data (type, users, formations)
        /// merged with the EndFight push (isWin, boxscore with each player's roles) in ZUserData's game-over data, and the
        /// fight's GameWidget still open with the time it kept.
        /// </summary>
        static void EndedFight(int me)
        {
            // The opponent's key and id in every table; only me is a real user.
            const int other = -1;
            Hashtable formation = ZUserData.instance.GetCurrentFormation();
            // One role list, used in both players' boxscores.
            var roles = new List<Hashtable> { new Hashtable { { "roleId", 100008 }, { "skills", formation["skills"] }, { "damage", 0 } } };
            FightController.data = new Hashtable
            {
                { "type", "1v1" },
                { "users", new Hashtable { { me, new Hashtable { { "id", me }, { "name", "我" }, { "roleid", 100008 }, { "team", 0 } } }, { other, new Hashtable { { "id", other }, { "name", "陪练阿甲" }, { "roleid", 100008 }, { "team", 1 } } } } },
                { "formations", new Hashtable { { me, formation }, { other, formation } } }
            };
            var end = new Hashtable
            {
                { "isWin", 1 },
                { "boxscore", new Hashtable
                    {
                        { me, new Hashtable { { "userid", me }, { "team", 0 }, { "kill", 3 }, { "death", 1 }, { "damage", 0 }, { "mvp", 1 }, { "KDA", 3f }, { "name", "我" }, { "roleId", 100008 }, { "roleLv", 1 }, { "skills", formation["skills"] }, { "roles", roles } } },
                        { other, new Hashtable { { "userid", other }, { "team", 1 }, { "kill", 1 }, { "death", 3 }, { "damage", 0 }, { "mvp", 0 }, { "KDA", 0.33f }, { "name", "陪练阿甲" }, { "roleId", 100008 }, { "roleLv", 1 }, { "skills", formation["skills"] }, { "roles", roles } } }
                    }
                }
            };
            // The EndFight push's fields are merged into the match data, and ZUserData keeps the
            // result as the game-over data.
            HashtableTool.Merge(FightController.data, end);
            ZUserData.instance.SetGameOverData(FightController.data);
            // keepTime 75 is the fight length the board shows: 75 s is 1 minute 15 seconds,
            // written "01 : 15".
            UnityEngine.Object.Instantiate(Resources.Load<GameWidget>("GameWidget"), ZUITool.instance.ACanvas.transform, false).keepTime = 75;
            ZAssetBundle.current.LoadFolder("ImageAtlas", "game", "");
        }

        [Fact]
        public void FightEndScreensShowTheLastFight()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                game.Shown(Main);
                EndedFight(10002);
                game.Wait(0.5f);

                // The fight-data dialog opens over the fight screen; the board then takes its place.
                string data = Screens + "/PlayerFightDataDialog";
                Call(data, "OpenDialog");
                PlayDataTemp me = Children(data + "/blueTeamPos").Single().GetComponent<PlayDataTemp>();
                Assert.Equal("我", me.playerName.text);
                // The own row shows the kill count from the boxscore (3) and no add-friend button.
                Assert.Equal("3 /", me.killCount.text);
                Assert.False(me.addFriendBtn.gameObject.activeSelf);
                Assert.Equal(1, me.headPos.childCount);
                // One head and 4 skills, from the formation's skills in the boxscore.
                Assert.Equal(4, me.skillPos.childCount);
                Assert.Equal("陪练阿甲", Children(data + "/redTeamPos").Single().GetComponent<PlayDataTemp>().playerName.text);

                string board = Screens + "/SettlementWidget";
                Call(board, "Open");
                Assert.True(game.Run(() => Active(board + "/stateText"), 5), "the result was not shown");
                Assert.Equal("1V1", Get<Text>(board + "/stateText").text);
                // "3:1" is built from the boxscore's counts, where the player has 3 kills and 1
                // death and the opponent 1 kill.
                Assert.Equal("3:1", Get<Text>(board + "/killsNum").text);
                Assert.Equal("01 : 15", Get<Text>(board + "/battleTime").text);
                // The win mark shows because isWin was 1 in the merged data.
                Assert.True(Active(board + "/userWin"));
                UserTemp mine = Children(board + "/userMessagePos").Single().GetComponent<UserTemp>();
                Assert.Equal("我", mine.userName.text);
                Assert.True(mine.userOutLine.gameObject.activeSelf);
                Assert.Equal("陪练阿甲", Children(board + "/AnimyMessagePos").Single().GetComponent<AnimyTemp>().animyName.text);

                string success = Screens + "/MatchSuccessWgt";
                Call(success, "Open");
                Assert.True(game.Run(() => Children(success + "/team1Pos").Count == 1 && Children(success + "/team2Pos").Count == 1, 5), "the teams were not shown");
                Assert.Equal("我", Children(success + "/team1Pos")[0].GetComponent<Team1PlayerTemp>().playerName.text);
                Assert.Equal("陪练阿甲", Children(success + "/team2Pos")[0].GetComponent<Team2PlayerTemp>().playerName.text);
            }
        }

        [Fact]
        public void InfoChallengeExitAndQuestionnaireOpenAndClose()
        {
            using (var game = new Game())
            {
                game.Login("test2", "123456");
                game.Shown(Main);
                string info = Main + "/playerMessageBg";
                Call(info, "OpenPlayerMessageBg");
                game.Wait(0.5f);
                Assert.True(Active(info + "/playerMessageWindow"));
                game.Click(info + "/heroDataBtn/btn");
                Assert.True(Active(info + "/heroMessageWindow"));
                Assert.False(Active(info + "/playerMessageWindow"));
                game.Click(info + "/btnBack");
                Assert.True(game.Run(() => !Active(info), 2), "the player info did not close");

                string challenge = Screens + "/ChallengeWidget";
                Call(challenge, "Open");
                // The activity name the challenge screen shows on open; the last challenge's own
                // name stays hidden.
                Assert.Equal("xxx", Get<Text>(challenge + "/timeActivity/activityName").text);
                Assert.False(Active(challenge + "/lastChallenge/activityName"));
                game.Click(challenge + "/lastChallenge/btn");
                Assert.True(Active(challenge + "/widget02"));
                // The last-challenge button opens widget02 with type 2, and its button moves on to
                // widget03 with three tips.
                Assert.Equal(2, Get<Widget02>(challenge + "/widget02").type);
                game.Click(challenge + "/widget02/btn");
                Assert.True(game.Run(() => !Active(challenge + "/widget02"), 2));
                Assert.True(Active(challenge + "/widget03"));
                Assert.Equal(3, Children(challenge + "/widget03/tipTempPos").Count);
                game.Click(challenge + "/widget03/backBtn");
                Assert.False(Active(challenge + "/widget03"));
                game.Click(challenge + "/backBtn");
                Assert.False(Active(challenge));
                // Closing the challenge screen shows the main screen again.
                game.Shown(Main, 5);

                string exit = Screens + "/ZExitDialog";
                Call(exit, "OpenDialog");
                game.Wait(0.5f);
                game.Click(exit + "/concelBtn");
                Assert.True(game.Run(() => !Active(exit), 2), "the exit dialog did not close");

                string questionnaire = Screens + "/QuestionnaireDialog";
                Call(questionnaire, "SetActive", "true");
                game.Wait(0.1f);
                game.Click(questionnaire + "/closeBtn");
                Assert.False(Active(questionnaire));
            }
        }

        [Fact]
        public void DebugConsoleShowsTheLogWhenTheConfigSaysDebug()
        {
            using (var game = new Game())
            {
                // Reads the server's private configs through reflection and sets the gamepara row
                // "debug" to "1" before login, so the game receives it with its config; before
                // login the console is not active.
                var configs = (Hashtable)typeof(GameServer.Server).GetField("configs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(game.Server);
                ((object[])configs["gamepara"]).Cast<Hashtable>().Single(row => (string)row["key"] == "debug")["value"] = "1";
                string console = "KLaunch/ZUITool/DebugConsole";
                Assert.False(Active(console));
                game.Login("test2", "123456");
                Assert.True(Active(console + "/OpenBtn"));
                Assert.False(Active(console + "/ScrollView"));
                Text label = Get<Text>(console + "/ScrollView/Content");
                Vector3 from = Device.Find(console + "/OpenBtn").transform.position;
                // The open button follows the drag: a move of 200 by 100 must shift it by the same
                // amounts to within 1 unit.
                Device.Drag(Device.Find(console + "/OpenBtn"), 200, 100, () => game.Wait(Game.StepTime));
                Vector3 moved = Device.Find(console + "/OpenBtn").transform.position - from;
                Assert.InRange(moved.x, 199f, 201f);
                Assert.InRange(moved.y, 99f, 101f);
                game.Click(console + "/OpenBtn");
                Assert.True(Active(console + "/ScrollView"));
                Assert.False(Active(console + "/OpenBtn"));
                game.Click(console + "/ClearBtn");
                Assert.Equal("", label.text);
                Debug.Log("a line");
                Debug.LogWarning("a fault");
                // Each message is followed by a blank line, warnings as well as plain logs, and
                // the label was emptied by Clear first.
                Assert.Equal("a line\n\na fault\n\n", label.text);
                game.Click(console + "/CloseBtn");
                Assert.False(Active(console + "/ScrollView"));
            }
        }

        [Fact]
        public void ToolsWorkOnTheObjectsTheyAreGiven()
        {
            using (var game = new Game())
            {
                // Waits for the login screen, but the result is not asserted; the scene is then
                // replaced by "empty".
                game.Run(() => Active("KLaunch/ZUITool/ACanvas/LoginWidget"));
                Call("KLaunch", "LoadLevel", "empty");
                Assert.True(game.Run(() => game.InScene("empty"), 10), "the tools' scene did not load");

                var spin = Device.Find("Spin");
                var drag = Device.Find("Drag");
                float angle = spin.transform.eulerAngles.z;
                game.Wait(1);
                // About 90 degrees in one second; adding 360 before the remainder keeps the
                // difference positive across the wrap, for example 350 to 80 gives (80 - 350 +
                // 360) % 360 = 90.
                Assert.InRange((spin.transform.eulerAngles.z - angle + 360) % 360, 85f, 95f);
                Vector3 from = Camera.main.WorldToScreenPoint(drag.transform.position);
                // The drag is stepped with PlayerHost.Step, and the object must follow the pointer
                // by 100 screen pixels, to within 1.
                Device.Drag(drag, 100, 0, () => PlayerHost.Step(Game.StepTime));
                Assert.InRange(Camera.main.WorldToScreenPoint(drag.transform.position).x - from.x, 99f, 101f);

                var manager = Device.Find("MeshManager").transform;
                // Break destroys the object and leaves 100 active pieces named "sp_" under
                // MeshManager.
                Call("Broken", "Break");
                game.Wait(0.1f);
                Assert.Null(Device.Find("Broken"));
                Assert.Equal(100, Enumerable.Range(0, manager.childCount).Count(i => manager.GetChild(i).gameObject.activeSelf && manager.GetChild(i).name.StartsWith("sp_")));

                Call("Cut", "LoadSprite");
                var cut = Device.Find("Cut");
                // LoadSprite makes 25 fragments; the first starts inactive, while
                // CreateFragment(1, 2) returns an active one.
                Assert.Equal(25, cut.transform.childCount);
                Assert.False(cut.transform.GetChild(0).gameObject.activeSelf);
                Assert.True(cut.GetComponent<LoadMultipleSprite>().CreateFragment(1, 2).gameObject.activeSelf);

                Device.Key(KeyCode.Space, () => PlayerHost.Step(Game.StepTime));
                var hero = Device.Find("Hero").GetComponent<Spine.Unity.SkeletonAnimation>();
                Assert.NotNull(hero.AnimationState.GetCurrent(0));
                // Space starts animations on tracks 0 and 1, and track 1's alpha is the float
                // nearest one third.
                Assert.Equal(0.33333334f, hero.AnimationState.GetCurrent(1).Alpha);
                var trail = Device.Find("Trail").transform;
                game.Wait(0.5f);
                // The trail has moved more than 0.5 units from the origin within half a second.
                Assert.True(trail.position.magnitude > 0.5f, "the trail did not fly");

                Call("Tools", "Starts");
                // Starts is called before LoadSS, which loads the scene "empty2".
                Call("Tools", "LoadSS");
                Assert.True(game.Run(() => game.InScene("empty2"), 5), "the second scene did not load");
            }
        }

    }
}
