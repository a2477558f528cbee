using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Ara.Tests
{
    /// <summary>
    /// The new-player guide, played as a new user follows it: register, then tap the overlay where it
    /// asks for a tap and the buttons under its hole, chapter by chapter.
    /// </summary>
    public class GuideTests
    {
        const string Login = "KLaunch/ZUITool/ACanvas/LoginWidget";
        const string Main = "KLaunch/ZUITool/ACanvas/MainWidge";
        const string Shop = "KLaunch/ZUITool/ACanvas/ShopWidget";
        const string Hero = "KLaunch/ZUITool/ACanvas/HeroWidget";
        const string Guide = "KLaunch/ZUITool/SCanvas/NewGuide(Clone)";

        static void Register(Game game, string account)
        {
            game.Shown(Login);
            game.Click(Login + "/registerBtn");
            game.Type(Login + "/registerWgt/nickName", "新人");
            game.Type(Login + "/registerWgt/account", account);
            game.Type(Login + "/registerWgt/password", "123456");
            game.Click(Login + "/registerWgt/registerBtn");
            Assert.True(game.Run(() => game.InScene("mainScene")), "the main scene did not open");
        }

        /// <summary>
        /// The program closed and started again against the same server, and the same account logged in.
        /// </summary>
        static void Relaunch(Game game, string account)
        {
            Game.Restart();
            Scenes.Register("http://127.0.0.1:" + game.HttpPort + "/", "tcp");
            SceneManager.LoadScene(Scenes.First);
            game.Login(account, "123456");
        }

        /// <summary>
        /// Runs until the guide's bubble shows the text, and on while the bubble grows and the hole opens.
        /// </summary>
        static void Says(Game game, string text)
        {
            Assert.True(game.Run(() =>
            {
                GameObject label = Device.Find(Guide + "/tipLabel");
                return label != null && label.activeInHierarchy && label.GetComponent<UnityEngine.UI.Text>().text == text;
            }, 20), "the guide did not say: " + text);
            game.Wait(0.5f);
        }

        /// <summary>
        /// Waits for the text, then taps the overlay.
        /// </summary>
        static void Tap(Game game, string text)
        {
            Says(game, text);
            game.Click(Guide + "/bg1");
        }

        /// <summary>
        /// The step the server gave the last log-in.
        /// </summary>
        static int Saved()
        {
            return HashtableTool.GetVal<int>(ZUserData.instance.userInfo, "guide", 0);
        }

        static int Tutorials()
        {
            return GamePara.FIGHT_SINGLE_TYPES.FindAll(t => t == "1Tutorial").Count;
        }

        /// <summary>
        /// The fights' lessons don't take the player's controls yet: the server is given the step that fight
        /// saves when it ends, and the game is started again.
        /// </summary>
        static void AfterFight(Game game, string account, int step)
        {
            KServer.current.manager.Call("SetGuide", new object[] { step });
            game.Wait(1);
            Relaunch(game, account);
            Assert.Equal(step, Saved());
        }

        [Fact]
        public void NewAccountPlaysTheGuideToItsEnd()
        {
            using (var game = new Game())
            {
                Register(game, "guide01");
                Assert.Equal(0, Saved());

                // Chapter 1: the story, then the practice button under the hole opens the first fight.
                Tap(game, "真是倒霉，昨天喝醉酒出去打猎\n居然被野猪拱死了");
                Tap(game, "嗨！醒一醒！从今天开始\n你就是这个卢瑟城的新领主了\n快去训练场看看");
                Says(game, "卢瑟第一勇士兼厨师长\n兼花匠的黄金骑士还在等你呢");
                game.Click(Main + "/practiseBtn");
                Says(game, "先来试试基础操作\n使用摇杆移动到最高的平台上去");
                Assert.True(game.InScene("fightScene3D 003"));
                Assert.Equal(100006, FightController.current.teamR.GetRole().roleId);
                Assert.Equal(1, Tutorials());
                AfterFight(game, "guide01", 200);

                // Chapter 2: the shop's ten-skill box, then the hero screen: unlock 80013, level 80010 up.
                Says(game, "新的英雄加入了\n让我们去入手一些技能\n作为给他的礼物");
                game.Click(Main + "/ShopBtn/btn");
                Says(game, "打开一个黄金宝箱试试你的运气");
                game.Click(Shop + "/buyType02");
                Tap(game, "运气不错！\n快把刚获得的技能配置上");
                game.Click(Shop + "/boughtDialog/dialogBtn");
                Says(game, "退出");
                game.Click(Shop + "/backBtn");
                Says(game, "点击进入技能配置界面");
                game.Click(Main + "/SkillBtn/btn");
                Says(game, "圣光之枪大幅强化\n了伤害和穿透力");
                game.Click(Hero + "/skillPanel/margeSkillPos/margeSkillTemp(Clone)#2/activeBtn");
                Says(game, "开宝箱好像还获得了一些材料\n不如升级下技能吧!");
                game.Click(Hero + "/skillPanel/mainSkill");
                game.Wait(1.5f);
                game.Click(Hero + "/skillInfoDialog/upLvBtn");
                Tap(game, "技能升级了,骑士也获得了经验值\n当英雄获得足够的经验就会变得更强");
                Says(game, "让我们回到实战中试试");
                game.Click(Hero + "/backBtn");
                Says(game, "开始战斗！");
                AfterFight(game, "guide01", 300);

                // Chapter 4: the common skill 30012 put in use.
                Says(game, "通用技能解锁了\n快去把刚才获得\n的通用技能装备上");
                game.Click(Main + "/SkillBtn/btn");
                Says(game, "点击选择通用技能");
                game.Click(Hero + "/skillPanel/generalSkill");
                Says(game, "水晶墙可以有效\n阻挡投射物");
                game.Click(Hero + "/skillPanel/generalSkillView/m_Content/margeSkillTemp(Clone)#2/useBtn");
                Says(game, "让我们去训练战中试试");
                game.Click(Hero + "/backBtn");
                Says(game, "开始战斗！");
                Assert.Equal(330, Saved());
                AfterFight(game, "guide01", 350);

                // Chapter 6: meet 100006, pick 100005 into the formation, choose the control mode.
                Says(game, "万幸!还有两位英雄\n效忠于你,快去见见他们!");
                game.Click(Main + "/SkillBtn/btn");
                Says(game, "秘境公主专程来到大陆\n寻找绘画的灵感!");
                game.Click(Hero + "/heroContent/m_Content/heroTemp(Clone)#2");
                Says(game, "冥火游侠已经迫不及待\n想要去寻找新的敌人了!");
                game.Click(Hero + "/heroContent/m_Content/heroTemp(Clone)#3");
                Says(game, "即刻出击!");
                game.Click(Hero + "/joinWarBtn");
                Says(game, "让我们看看他的表现吧");
                game.Click(Hero + "/backBtn");
                game.Click(Guide + "/modelSelectPanel/rightModeRect");
                game.Click(Guide + "/modelSelectPanel/modelClickButton");

                // The closing steps: two taps, then the fight button under the hole.
                Tap(game, "有个坏消息\n咱们城邦破产啦\n隔壁领主劳埃王就要打进来了！");
                Tap(game, "王国的未来全靠你了\n尽快拿到国王头衔\n成为卢瑟之王吧！");
                game.Click(Main + "/fightBtn");
                Assert.True(game.Run(() => Saved() == 100000000, 5), "the end was not saved");
                Assert.Equal(0, Tutorials());

                Relaunch(game, "guide01");
                game.Wait(2);
                Assert.Equal(100000000, Saved());
                Assert.Equal(1, HashtableTool.GetVal<int>(ZUserData.instance.userInfo, "control", 0));
                Assert.Equal(100005, ZUserData.instance.GetCurrentFormation().GetVal<int>("roleid", 0));
                Assert.Null(Device.Find(Guide));
                Assert.Equal(0, Tutorials());
            }
        }

        [Fact]
        public void LoggingInAgainMidChapterResumesAtTheSavedStep()
        {
            using (var game = new Game())
            {
                Register(game, "guide02");
                AfterFight(game, "guide02", 200);
                Says(game, "新的英雄加入了\n让我们去入手一些技能\n作为给他的礼物");
                game.Click(Main + "/ShopBtn/btn");
                Says(game, "打开一个黄金宝箱试试你的运气");
                game.Click(Shop + "/buyType02");
                Says(game, "运气不错！\n快把刚获得的技能配置上");

                // The box is bought: the guide has saved the hero lesson, where the next log-in goes on.
                Relaunch(game, "guide02");
                Assert.Equal(210, Saved());
                Says(game, "点击进入技能配置界面");
                Assert.Equal(1, Tutorials());
            }
        }
    }
}
