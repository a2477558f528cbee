using System;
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
        const string Label = Guide + "/ghostImg1/tipLabelBg1/tipLabel";
        const string Hud = "KLaunch/ZUITool/ACanvas/GameWidget";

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
        static void Says(Game game, string text, float seconds = 20)
        {
            Assert.True(game.Run(() =>
            {
                GameObject label = Device.Find(Label);
                return label != null && label.activeInHierarchy && label.GetComponent<UnityEngine.UI.Text>().text == text;
            }, seconds), "the guide did not say: " + text);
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
        /// A fight's lessons skipped: the server is given the step that fight saves when it ends, and the
        /// game is started again.
        /// </summary>
        static void AfterFight(Game game, string account, int step)
        {
            KServer.current.manager.Call("SetGuide", new object[] { step });
            game.Wait(1);
            Relaunch(game, account);
            Assert.Equal(step, Saved());
        }

        /// <summary>
        /// A touch that presses the object, slides by (x, y) screen pixels and stays there until done() holds
        /// (at most the seconds) before it lifts.
        /// </summary>
        static void Drag(Game game, GameObject go, Vector2 by, Func<bool> done, float seconds)
        {
            int frame = 0;
            Device.Drag(go, by.x, by.y, () =>
            {
                if (++frame < 10)
                {
                    game.Wait(Game.StepTime);
                }
                else
                {
                    game.Run(done, seconds);
                }
            });
        }

        /// <summary>
        /// A slide from the object to the screen point over a point of the fight, held there until done().
        /// </summary>
        static void DragTo(Game game, GameObject go, Vector2 world, Func<bool> done, float seconds)
        {
            Vector2 from = RectTransformUtility.WorldToScreenPoint(go.GetComponentInParent<Canvas>().worldCamera, go.transform.position);
            Vector2 to = FightController.current.fightCamera.WorldToScreenPoint(world);
            Drag(game, go, to - from, done, seconds);
        }

        /// <summary>
        /// The rocking bar pushed up into its jump zone, and the hero's landing.
        /// </summary>
        static void Jump(Game game, RoleController me)
        {
            Drag(game, game.Shown(Hud + "/moveContrl"), new Vector2(0, 150), () => me.roleTrans.blnJumping, 1);
            Assert.True(game.Run(() => !me.roleTrans.blnJumping, 10), "the hero did not land");
        }

        /// <summary>
        /// The fight's button of the skill (a merge puts its skill on a button), or null.
        /// </summary>
        static SkillItem Skill(int skillId)
        {
            foreach (SkillItem item in GameWidget.instance.skillItems.Values)
            {
                if (item.skillId == skillId)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The rest of a lesson's fight: the enemy shot at where it stands and hit with every skill as the
        /// energy comes, until the fight ends; then the settlement's tap back to the main scene.
        /// </summary>
        static void Finish(Game game)
        {
            RoleController ai = FightController.current.teamR.GetRole();
            GameObject settlement = Device.Find(Hud + "/settlementStartDialog");
            Assert.True(game.Run(() =>
            {
                if (!ai.death && !settlement.activeInHierarchy)
                {
                    foreach (SkillItem item in GameWidget.instance.skillItems.Values)
                    {
                        Device.Click(item.gameObject);
                    }
                    DragTo(game, game.Shown(Hud + "/canClickArea"), ai.myCollider.coll.bounds.center, () => false, 0.5f);
                }
                return settlement.activeInHierarchy;
            }, 300), "the fight did not end");
            Assert.True(game.Run(() => settlement.GetComponent<SettlementStartDialog>().bgBtn.interactable, 10));
            game.Click(Hud + "/settlementStartDialog/bgBtn");
        }

        /// <summary>
        /// Chapter 1's fight, its lessons played on the fight's controls under the guide's hole.
        /// </summary>
        static void PlayFirstFight(Game game)
        {
            Says(game, "先来试试基础操作\n使用摇杆移动到最高的平台上去");
            Assert.True(game.InScene("fightScene3D 003"));
            Assert.Equal(100006, FightController.current.teamR.GetRole().roleId);
            Assert.Equal(1, Tutorials());
            RoleController me = FightController.current.roleController;

            // Up onto the middle platform, left along it under the top one, and up again.
            Jump(game, me);
            Drag(game, game.Shown(Hud + "/moveContrl"), new Vector2(-150, 0), () => me.transform.position.x < -12.8f, 3);
            Jump(game, me);
            Assert.Equal(3, me.transform.position.y, 1);

            // A slide onto the enemy in its box attacks it; then the touch held there attacks again and again.
            Says(game, "很好，接下来\n点击屏幕攻击敌人");
            Vector2 enemy = new Vector2(13.39f, 3.775f);
            DragTo(game, game.Shown(Hud + "/canClickArea"), enemy, () => false, 0.5f);
            Says(game, "英雄的普通攻击之间\n有一定间隔,现在按住\n屏幕连续发动普通攻击");
            DragTo(game, game.Shown(Hud + "/canClickArea"), enemy, () => Device.Find(Label).GetComponent<UnityEngine.UI.Text>().text.StartsWith("哦不"), 10);

            // The enemy's whirlwind, then skill 80010 tapped (it aims itself) and 80023 slid onto the enemy.
            Says(game, "哦不，旋风术吹开了我们的攻击\n等旋风消失后再发动攻击吧");
            Says(game, "旋风终于消失了\n快释放技能\n给他点厉害瞧瞧");
            Device.Click(Skill(80010).gameObject);
            Says(game, "穿刺之枪拥有很强的穿\n透力,拖动图标释放技能\n破坏敌人的城堡");
            DragTo(game, Skill(80023).gameObject, enemy, () => false, 0.2f);

            // The energy ball shot down, then the fight finished.
            Says(game, "能量不太够了\n射击这些发亮的光球\n击破它们可以回复能量");
            DragTo(game, game.Shown(Hud + "/canClickArea"), Vector2.zero, () => Device.Find(Label).GetComponent<UnityEngine.UI.Text>().text.StartsWith("现在"), 10);
            Tap(game, "现在能量充足\n一口气终结战斗");
            Assert.True(game.Run(() => Saved() == 200, 5), "the fight's end was not saved");

            Finish(game);
        }

        /// <summary>
        /// Chapter 3's fight: the merge of 80013 tapped, the merged skill slid onto the enemy, which then
        /// walks down to the ground.
        /// </summary>
        static void PlaySecondFight(Game game)
        {
            game.Click(Main + "/practiseBtn");
            Tap(game, "这次的敌人是冥火游侠\n小心他的连续攻击");
            Says(game, "试一下进阶技能的威力吧\n首先点击加号进行技能进阶");
            Device.Click(GameWidget.instance.fightTopUI.margeBtns.Find(b => b.skillId == 80013).gameObject);
            game.Shown(Guide + "/fingerImg");
            SkillItem merged = null;
            Assert.True(game.Run(() => (merged = Skill(80013)) != null, 5), "no 80013 button");
            DragTo(game, merged.gameObject, new Vector2(11.05f, 2.09f), () => false, 0.2f);
            Tap(game, "敌人逃到了地面,\n这下他会受到我\n们弩箭的持续射击");
            Tap(game, "所有的攻击都是可以被怼掉的\n一边破解他的攻击一边击败他！");
            Assert.True(game.Run(() => Saved() == 300, 5), "the fight's end was not saved");
            Finish(game);
        }

        /// <summary>
        /// Chapter 5's fight, against a copy of the hero: its 80013 blocked with 30012 slid in between, then
        /// the hero skill.
        /// </summary>
        static void PlayThirdFight(Game game)
        {
            game.Click(Main + "/practiseBtn");
            Says(game, "最后的考验\n就是击败你自己！");
            Says(game, "圣光之枪!?\n快拖动释放水晶墙\n阻挡住它！", 60);
            DragTo(game, Skill(30012).gameObject, new Vector2(0, 1.5f), () => false, 0.2f);
            Tap(game, "干得漂亮!\n灵活使用通用技能,可以\n帮你应对各种突发情况");
            Says(game, "使用技能会积攒怒气\n攒满后便可以释放英雄技");
            game.Click(Hud + "/skillUnique");
            Tap(game, "很好，我们极大地削弱了敌人\n一鼓作气拿下胜利吧");
            Assert.True(game.Run(() => Saved() == 350, 5), "the fight's end was not saved");
            Assert.Equal(0, Tutorials());
            Finish(game);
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
                Assert.True(game.Run(() => !Device.Find(Label).activeInHierarchy, 5), "the guide's text stays after its mask closed");
                PlayFirstFight(game);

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
                PlaySecondFight(game);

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
                PlayThirdFight(game);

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

        [Fact]
        public void APracticeFightAfterTheLastTapLeavesTheFightButtonToEndTheGuide()
        {
            using (var game = new Game())
            {
                // Logged in again after the tutorial fights: the practice fights are the usual ones.
                Register(game, "guide03");
                KServer.current.manager.Call("SetGuide", new object[] { 100000 });
                game.Wait(1);
                Relaunch(game, "guide03");
                Tap(game, "有个坏消息\n咱们城邦破产啦\n隔壁领主劳埃王就要打进来了！");
                Tap(game, "王国的未来全靠你了\n尽快拿到国王头衔\n成为卢瑟之王吧！");

                // The mask is closed: a practice fight instead of the fight button, whose computer side moves.
                game.Click(Main + "/practiseBtn");
                Assert.True(game.Run(() => game.InScene("fightScene3D 003") && FightController.current != null && FightController.current.showEntra, 30), "the fight did not start");
                RoleController enemy = FightController.current.teamR.GetRole();
                Assert.True(game.Run(() => enemy.roleTrans.blnJumping, 10), "the computer did not move");
                Finish(game);

                // Back on the main screen the guide still waits for the fight button.
                game.Shown(Main);
                game.Wait(1);
                game.Click(Main + "/fightBtn");
                Assert.True(game.Run(() => Saved() == 100000000, 5), "the end was not saved");
            }
        }
    }
}
