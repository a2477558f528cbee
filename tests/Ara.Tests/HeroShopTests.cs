using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Ara.Tests
{
    /// <summary>
    /// The heroes, the skill loadout, skill upgrades, the shop and the ranks, from the main screen of a
    /// player logged in against the server stand-in, by taps as a player makes them.
    /// </summary>
    public class HeroShopTests
    {
        const string Main = "KLaunch/ZUITool/ACanvas/MainWidge";
        const string HeroList = "KLaunch/ZUITool/ACanvas/HeroListWidget";
        const string Hero = "KLaunch/ZUITool/ACanvas/HeroWidget";
        const string Skills = Hero + "/skillPanel";
        const string Info = Hero + "/skillInfoDialog";
        const string Shop = "KLaunch/ZUITool/ACanvas/ShopWidget";

        /// <summary>
        /// The assert makes a missing path fail with that path in the message, not with a null
        /// reference; the object must carry a Text component.
        /// </summary>
        static string Text(string path)
        {
            GameObject go = Device.Find(path);
            Assert.True(go != null, path + " is missing");
            return go.GetComponent<Text>().text;
        }

        /// <summary>
        /// Returns false for a missing object as well as a hidden one and never throws, so it can
        /// be used inside Run's polled conditions.
        /// </summary>
        static bool Active(string path)
        {
            GameObject go = Device.Find(path);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>
        /// Children in sibling order, which is the order the assertions index into; a path that is
        /// not found throws here.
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
        /// Reads the client's cached user, so after a purchase or upgrade it shows the new value
        /// only once the reply has been applied.
        /// </summary>
        static int UserVal(string key)
        {
            return HashtableTool.GetVal<int>(ZUserData.instance.GetUser(), key);
        }

        /// <summary>
        /// The default of -1 keeps an absent "skilllv" apart from a skill that is owned at level 0.
        /// </summary>
        static int SkillLv(int skillId)
        {
            return HashtableTool.GetVal<int>(ZUserData.instance.GetUserMargeInfo(skillId), "skilllv", -1);
        }

        /// <summary>
        /// Null when no ZGameDialog exists; the tests destroy each dialog after reading it so the
        /// next call does not return the old message.
        /// </summary>
        static string ShownDialog()
        {
            var dialog = Object.FindObjectOfType<ZGameDialog>();
            return dialog == null ? null : dialog.tipError.text;
        }

        /// <summary>
        /// The server's record of an account (its state before the player logs in).
        /// </summary>
        static object ServerUser(Game game, string account)
        {
            // The private "users" field is read as an IList and matched on each record's public
            // "account" field; First throws if no record has the account.
            var users = (IList)typeof(GameServer.Server).GetField("users", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server);
            return users.Cast<object>().First(u => (string)u.GetType().GetField("account").GetValue(u) == account);
        }

        /// <summary>
        /// Changes only the server's record; the client sees the value after the next login or a
        /// FlushUserInfo, as the coin test shows.
        /// </summary>
        static void SetServerUser(Game game, string account, string field, object value)
        {
            object user = ServerUser(game, account);
            user.GetType().GetField(field).SetValue(user, value);
        }

        /// <summary>
        /// The caller owns the returned Game and disposes it through its using block, which stops
        /// the server and deletes the data folder.
        /// </summary>
        static Game LoggedIn()
        {
            var game = new Game();
            game.Login("test2", "123456");
            game.Shown(Main + "/playerName");
            // MainWidge wires its buttons a frame after it opens.
            game.Wait(1);
            return game;
        }

        /// <summary>
        /// The general skill slot being shown is the sign that the skill panel has opened.
        /// </summary>
        static void OpenSkills(Game game)
        {
            game.Click(Main + "/SkillBtn/btn");
            game.Shown(Skills + "/generalSkill");
        }

        [Fact]
        public void HeroListOpensHeroAndJoinsWar()
        {
            using (var game = LoggedIn())
            {
                game.Click(Main + "/rolesBtn/btn");
                string tiles = HeroList + "/HeroListPos/m_Content";
                game.Shown(tiles + "/heroListTemp(Clone)#3");
                Assert.Equal(new[] { "游侠", "司命天使", "圣光天使" }, Enumerable.Range(0, 3).Select(i => Children(tiles)[i].Find("heroName").GetComponent<Text>().text));
                // Clones after the first carry a "#n" suffix: "heroListTemp(Clone)#2" is the
                // second tile, the same one that Children(tiles)[1] names 司命天使.
                Assert.Equal("Lv.1", Text(tiles + "/heroListTemp(Clone)#2/heroLevel"));
                // Only the first tile carries the join-war mark at the start, so its hero is the
                // one in the formation.
                Assert.True(Active(tiles + "/heroListTemp(Clone)/joinWarTipImg"));
                Assert.False(Active(tiles + "/heroListTemp(Clone)#2/joinWarTipImg"));

                game.Click(tiles + "/heroListTemp(Clone)#2");
                Assert.True(game.Run(() => Active(Hero + "/heroName") && Text(Hero + "/heroName") == "司命天使", 10), "the hero screen did not open on the tapped hero");
                Assert.Equal("280", Text(Hero + "/roleInfo/hpVal"));
                Assert.Equal("5.5", Text(Hero + "/roleInfo/moveVal"));
                Assert.Equal("星落", Text(Hero + "/roleInfo/nameLabel"));

                game.Click(Hero + "/joinWarBtn");
                // The formation's roleid changes only after the server accepts the change, hence
                // the poll instead of a plain assert.
                Assert.True(game.Run(() => HashtableTool.GetVal<int>(ZUserData.instance.GetCurrentFormation(), "roleid") == 100006, 10), "ChangeNowFormation did not reach the server");
                game.Click(Hero + "/backBtn");
                game.Shown("KLaunch/ZUITool/ACanvas/BaseWidget/rolePos/100006/joinLvBg");
                // The short wait lets the base screen settle before the negative check on 100008's
                // mark, which would otherwise pass too early.
                game.Wait(0.5f);
                Assert.False(Active("KLaunch/ZUITool/ACanvas/BaseWidget/rolePos/100008/joinLvBg"));
            }
        }

        [Fact]
        public void SkillLoadoutIsSavedAndShownOnTheNextLoad()
        {
            using (var game = LoggedIn())
            {
                OpenSkills(game);
                Assert.Equal("战意", Text(Skills + "/generalSkill/skillName"));
                game.Click(Skills + "/generalSkill");
                string cards = Skills + "/generalSkillView/m_Content";
                game.Shown(cards + "/margeSkillTemp(Clone)#2");
                game.Wait(0.5f);
                Transform meteor = Children(cards).First(c => c.Find("margeName").GetComponent<Text>().text == "流星");
                // Single also proves that exactly one card carries the in-use mark before the
                // swap.
                Assert.Equal("战意", Children(cards).Single(c => c.Find("usingImg").gameObject.activeSelf).Find("margeName").GetComponent<Text>().text);
                Device.Click(meteor.Find("useBtn").gameObject);
                // Checked without a wait: the slot label changes on the client before anything is
                // saved.
                Assert.Equal("流星", Text(Skills + "/generalSkill/skillName"));

                game.Click(Hero + "/backBtn");
                // The formation is saved when the hero screen is closed, and the exact skills
                // string is compared.
                Assert.True(game.Run(() => HashtableTool.GetVal<string>(ZUserData.instance.GetCurrentFormation(), "skills") == "30012,80010,80023,80031", 10), "UpdateFormation did not save the general skill");
                game.Shown(Main + "/playerName");
                game.Wait(1);
                OpenSkills(game);
                // Opening the panel again reads the saved formation, so 流星 has to survive the
                // round trip.
                Assert.Equal("流星", Text(Skills + "/generalSkill/skillName"));
            }
        }

        [Fact]
        public void SkillUpgradeActivatesOnceThenRaisesTheLevel()
        {
            using (var game = LoggedIn())
            {
                OpenSkills(game);
                // 80011 (猎鹰), a card of the first slot's 连珠箭, owned at level 0.
                game.Click(Skills + "/margeSkillPos/margeSkillTemp(Clone)");
                game.Shown(Info + "/upLvBtn");
                Assert.Equal("猎鹰", Text(Info + "/skillName"));
                // Level 0 to 1 costs 80 coin against 1500 held, so the coin after the activation
                // is expected to be 1500 - 80 = 1420.
                Assert.Equal("80", Text(Info + "/lvUpCost"));
                Assert.Equal("1500", Text(Info + "/coinLabel"));

                game.Click(Info + "/upLvBtn");
                // The level label turns to "1" only when the reply arrives; the extra second lets
                // the refreshed user info land before the coin and level asserts.
                Assert.True(game.Run(() => Active(Info + "/lvLabel") && Text(Info + "/lvLabel") == "1", 10), "the dialog does not show level 1");
                game.Wait(1);
                Assert.Equal(1, SkillLv(80011));
                Assert.Equal(1420, UserVal("coin"));
                // After the activation the skill fills the hero skill slot.
                Assert.Equal("猎鹰", Text(Skills + "/heroSkillTempPos/heroSkillTemp(Clone)/skillName"));

                // Level 2: 160 coin and the elements of lvpucost2 "5|5|0|0" (di, shui).
                Assert.Equal("160", Text(Info + "/lvUpCost"));
                // Two material rows, one for each element with a nonzero cost at this level.
                Assert.Equal(2, Children(Info + "/matirialTempPos").Count);
                game.Click(Info + "/upLvBtn");
                Assert.True(game.Run(() => Text(Info + "/lvLabel") == "2", 10), "the dialog does not show level 2");
                game.Wait(1);
                Assert.Equal(2, SkillLv(80011));
                // 1420 - 160 = 1260 coin after the second upgrade.
                Assert.Equal(1260, UserVal("coin"));
                Assert.Equal(5, UserVal("di"));
                Assert.Equal(5, UserVal("shui"));
                Assert.Equal("1260", Text(Info + "/coinLabel"));
            }
        }

        [Fact]
        public void TooLittleCoinOrTooFewElementsShowTheirMessages()
        {
            // A plain Game rather than LoggedIn, because the coin has to be set to 50 before the
            // login so that the first user info already holds it.
            using (var game = new Game())
            {
                SetServerUser(game, "test2", "coin", 50);
                game.Login("test2", "123456");
                game.Shown(Main + "/playerName");
                game.Wait(1);

                game.Click(Main + "/ShopBtn/btn");
                game.Shown(Shop + "/buyType01");
                game.Click(Shop + "/buyType01");
                // The single skill draw costs 100, more than the 50 held.
                Assert.Equal("您的金币不足", ShownDialog());
                // Removing the dialog keeps its message from being read again by the next
                // ShownDialog.
                Object.Destroy(Object.FindObjectOfType<ZGameDialog>().gameObject);
                game.Click(Shop + "/backBtn");
                game.Shown(Main + "/playerName");
                game.Wait(1);

                OpenSkills(game);
                game.Click(Skills + "/margeSkillPos/margeSkillTemp(Clone)");
                game.Shown(Info + "/upLvBtn");
                game.Click(Info + "/upLvBtn");
                // The 80-coin activation also fails against 50 coin, with the upgrade screen's own
                // message.
                Assert.Equal("金币不足", ShownDialog());
                Object.Destroy(Object.FindObjectOfType<ZGameDialog>().gameObject);

                SetServerUser(game, "test2", "coin", 5000);
                SetServerUser(game, "test2", "di", 0);
                SetServerUser(game, "test2", "shui", 0);
                ZUserData.instance.FlushUserInfo();
                // FlushUserInfo fetches the user again; the poll waits until the new coin value
                // has arrived before going on.
                Assert.True(game.Run(() => UserVal("coin") == 5000, 10), "GetUser did not answer");
                // The main skill 连珠箭 at level 1: level 2 needs 5 di and 5 shui.
                game.Click(Skills + "/mainSkill");
                Assert.True(game.Run(() => Text(Info + "/skillName") == "连珠箭", 10), "the main skill's dialog did not open");
                game.Click(Info + "/upLvBtn");
                // With the coin now plentiful, only the missing elements block the upgrade.
                Assert.Equal("水、土元素精粹不足", ShownDialog());
                game.Wait(1);
                // Nothing changed on either failure: both levels and the coin stay as they were.
                Assert.Equal(1, SkillLv(80010));
                Assert.Equal(0, SkillLv(80011));
                Assert.Equal(5000, UserVal("coin"));
            }
        }

        [Fact]
        public void ShopDrawsListWhatTheServerGives()
        {
            using (var game = LoggedIn())
            {
                game.Click(Main + "/ShopBtn/btn");
                game.Shown(Shop + "/buyType01");
                // The four prices are read off the shop's labels, one label per draw kind.
                Assert.Equal(new[] { "100", "900", "80", "700" }, new[] { "skillSingle", "skillTen", "materialSingle", "materialTen" }.Select(n => Text(Shop + "/" + n)));
                int elements = UserVal("di") + UserVal("shui") + UserVal("huo") + UserVal("feng");
                int di = UserVal("di");

                // Ten element draws: every element drawn is listed with its count, 土 from the reply's tu.
                game.Click(Shop + "/buyType04");
                game.Shown(Shop + "/boughtDialog/dialogBtn", 10);
                // The ten element draws cost 700, so 1500 coin becomes 800; the total of the four
                // elements must have grown.
                Assert.True(game.Run(() => UserVal("coin") == 800 && UserVal("di") + UserVal("shui") + UserVal("huo") + UserVal("feng") > elements, 10), "the coin and elements did not change");
                // Keyed by element name; ToDictionary throws on a repeated name, so every element
                // is listed at most once.
                var rows = Children(Shop + "/boughtDialog/allPos").ToDictionary(r => r.Find("costName").GetComponent<Text>().text, r => int.Parse(r.Find("costNum").GetComponent<Text>().text));
                Assert.Equal(UserVal("di") - di, rows["土元素精粹"]);
                // The listed counts must add up to the total rise in the four elements.
                Assert.Equal(UserVal("di") + UserVal("shui") + UserVal("huo") + UserVal("feng") - elements, rows.Values.Sum());
                Assert.Empty(Children(Shop + "/boughtDialog/margeParent"));
                game.Click(Shop + "/boughtDialog/dialogBtn");
                game.Shown(Shop + "/rect");

                game.Click(Shop + "/buyType02");
                // The ten skill draws cost 900, more than the 800 left.
                Assert.Equal("您的金币不足", ShownDialog());
                Object.Destroy(Object.FindObjectOfType<ZGameDialog>().gameObject);

                // The fragments snapshot is taken before the draw; a skill with no record yet
                // leaves before at 0 through TryGetValue.
                Dictionary<int, int> fragments = ZUserData.instance.GetUserMargeInfos().ToDictionary(m => HashtableTool.GetVal<int>(m, "skillid"), m => HashtableTool.GetVal<int>(m, "fragments"));
                game.Click(Shop + "/buyType01");
                game.Shown(Shop + "/boughtDialog/dialogBtn", 10);
                // One skill draw at 100 takes the coin from 800 to 700.
                Assert.True(game.Run(() => UserVal("coin") == 700, 10), "the coin did not change");
                var skill = Children(Shop + "/boughtDialog/margeParent").Single().GetComponent<MargeTemplate>();
                int before;
                fragments.TryGetValue(skill.skillId, out before);
                Assert.True(game.Run(() => HashtableTool.GetVal<int>(ZUserData.instance.GetUserMargeInfo(skill.skillId), "fragments") == before + 1, 10), "the drawn skill's fragments did not change");
                Assert.Equal(GamePara.skillTemplate[skill.skillId]["name"], skill.skillName.text);
            }
        }

        [Fact]
        public void RankTiersAndTheScrollingRankingList()
        {
            using (var game = LoggedIn())
            {
                game.Click(Main + "/cupNumBtn");
                string tiers = Main + "/rankDialog/tempsPos";
                game.Shown(tiers + "/rankTemp(Clone)");
                // The tier rows are keyed by their shown name, so each name must be unique.
                var rows = Children(tiers).ToDictionary(r => r.Find("rankName").GetComponent<Text>().text);
                Assert.Equal(new[] { "白银", "钻石", "青铜", "黄金" }, rows.Keys.OrderBy(k => k));
                Assert.Equal("500", rows["白银"].Find("cupNum").GetComponent<Text>().text);
                Assert.Equal("100", rows["白银"].Find("getCoin").GetComponent<Text>().text);
                Assert.Equal("500", rows["白银"].Find("coinMaxRate").GetComponent<Text>().text);
                Assert.StartsWith("10", rows["白银"].Find("findBaoRate").GetComponent<Text>().text);
                game.Click(Main + "/rankDialog/backBtn");

                string view = Main + "/rankWidget/btn1Panel/scrollViewList/RankScrollView";
                // The ranking list is opened twice to show that reopening it does not add rows: it
                // holds six both times.
                for (int open = 0; open < 2; open++)
                {
                    game.Click(Main + "/rankingBtn");
                    game.Shown(view + "/m_Content/NewRankListTemp(Clone)");
                    game.Wait(0.5f);
                    Assert.Equal(6, Children(view + "/m_Content").Count);
                    Assert.Equal("No.1", Text(view + "/m_Content/NewRankListTemp(Clone)/rankNum"));
                    Assert.Equal("风之子", Text(view + "/m_Content/NewRankListTemp(Clone)/playerName"));
                    Assert.Equal("钻石", Text(view + "/m_Content/NewRankListTemp(Clone)/rankName"));
                    game.Click(Main + "/rankWidget/backBtn");
                }

                game.Click(Main + "/rankingBtn");
                // A 2000-pixel upward slide, with one frame stepped per callback, scrolls the
                // view.
                Device.Drag(game.Shown(view), 0, 2000, () => game.Wait(Game.StepTime));
                game.Wait(0.5f);
                var shown = Children(view + "/m_Content").Select(r => r.Find("rankNum").GetComponent<Text>().text).ToList();
                Assert.Equal(6, shown.Count);
                Assert.DoesNotContain("No.1", shown);
                // The same six rows are still there, now showing later ranks such as No.22 in
                // place of No.1.
                Assert.Contains("No.22", shown);
            }
        }

        [Fact]
        public void ShopTwoQuickTapsBuyOnce()
        {
            using (var game = LoggedIn())
            {
                game.Click(Main + "/ShopBtn/btn");
                game.Shown(Shop + "/buyType01");
                int coin = UserVal("coin");
                // A second tap before the server answers the first.
                game.Click(Shop + "/buyType01");
                // The second tap comes before the first purchase is answered.
                game.Click(Shop + "/buyType01");
                game.Shown(Shop + "/boughtDialog/dialogBtn", 10);
                game.Wait(3);
                // Exactly one single draw is charged (100 coin), checked after a wait long enough
                // for any second purchase to have arrived.
                Assert.Equal(coin - 100, UserVal("coin"));
            }
        }
    }
}
