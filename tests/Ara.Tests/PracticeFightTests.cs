using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Ara.Tests
{
    /// <summary>
    /// The practice fight against the computer, as test2 (guide finished) plays it from the main screen.
    /// </summary>
    public class PracticeFightTests : IDisposable
    {
        const string Hud = "KLaunch/ZUITool/ACanvas/GameWidget";

        readonly Game game = new Game();

        public void Dispose()
        {
            // A test that ends in the fight closes and destroys its HUD, as leaving the fight does, or
            // its handlers of FightController's static events would outlive it.
            if (GameWidget.instance != null && GameWidget.instance.gameObject.activeInHierarchy)
            {
                GameWidget.instance.Close();
                UnityEngine.Object.DestroyImmediate(GameWidget.instance.gameObject);
            }
            game.Dispose();
        }

        /// <summary>
        /// Logs in as test2 and taps the practice button; returns when the fight lets the player move.
        /// </summary>
        FightController StartFight()
        {
            game.Login("test2", "123456");
            // The main screen wires its buttons as it opens, behind the waiting mask.
            Assert.True(game.Run(() => MainWidge.instance != null && MainWidge.instance.gameObject.activeInHierarchy));
            game.Wait(1);
            game.Click("KLaunch/ZUITool/ACanvas/MainWidge/practiseBtn");
            Assert.True(game.Run(() => FightController.current != null && FightController.current.showEntra, 60), "the fight did not start");
            game.Shown(Hud);
            return FightController.current;
        }

        /// <summary>
        /// A touch on the fight's attack area at the screen point over a point of the fight, as the
        /// event system hands NolmalAttack its pointer down and up.
        /// </summary>
        static void Tap(FightController fight, Vector3 world)
        {
            var area = GameWidget.instance.canClickArea;
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            data.position = fight.fightCamera.WorldToScreenPoint(world);
            area.OnPointerDown(data);
            area.OnPointerUp(data);
        }

        RoleController Enemy(FightController fight)
        {
            return fight.allRoles[-1];
        }

        [Fact]
        public void PracticeFightRunsFromTheMainScreenToTheSettlementAndBack()
        {
            FightController fight = StartFight();
            Assert.Equal("1Single", FightController.type);
            RoleController me = fight.roleController;
            RoleController enemy = Enemy(fight);
            // The map's stages, both heroes (the computer's with RoleAI), the crossbows and the HUD.
            Assert.Equal(3, FightMap.current.leftUps.Count);
            Assert.Equal(3, FightMap.current.rightUps.Count);
            Assert.NotNull(enemy.GetComponent<RoleAI>());
            Assert.Null(me.GetComponent<RoleAI>());
            Assert.Contains(fight.teamL.servants, s => s.perfabId == "YP_10004");
            Assert.Contains(fight.teamR.servants, s => s.perfabId == "YP_10004");
            Assert.Equal(4, GameWidget.instance.skillItems.Count);
            Assert.Matches("^[0-9]+:[0-9]+$", GameWidget.instance.topTime.text);

            // The player's taps: attack at the nearest enemy until it falls (its hp brought down first,
            // so the death limit ends the fight at once). The computer's random walks and jumps, and its
            // arrows that meet ours, can dodge every tap for seconds; its fighting is the next test's, so
            // it stands still here, stopped as the guide's NP_Init stops it.
            enemy.GetComponent<RoleAI>().StopAI();
            enemy.Move(0);
            Assert.True(game.Run(() => !enemy.roleTrans.blnJumping, 5), "the enemy did not land");
            enemy.hpSlider.value = 1;
            Assert.True(game.Run(() =>
            {
                float cd;
                if (!enemy.death && (!me.status.skillCds.TryGetValue(me.attackSkill, out cd) || cd <= 0))
                {
                    Tap(fight, enemy.myCollider.coll.bounds.center);
                }
                return enemy.death;
            }, 20), "the enemy did not fall");

            GameObject dialog = game.Shown(Hud + "/settlementStartDialog", 20);
            var settlement = dialog.GetComponent<SettlementStartDialog>();
            Assert.Equal("练习场", settlement.modelText.text);
            Assert.True(game.Run(() => settlement.win.gameObject.activeSelf, 5), "no win shown");
            Assert.True(game.Run(() => settlement.bgBtn.interactable, 10));
            game.Click(Hud + "/settlementStartDialog/bgBtn");
            Assert.True(game.Run(() => game.InScene("mainScene") && MainWidge.instance != null && MainWidge.instance.gameObject.activeInHierarchy, 30), "not back on the main screen");
            Assert.True(game.Run(() => MainWidge.instance.playerName.text == "测试员二", 5));
        }
    
        [Fact]
        public void PlayerJumpsAttacksAndCastsWhileTheComputerFightsBack()
        {
            FightController fight = StartFight();
            var errors = new List<string>();
            Application.LogCallback watch = (condition, stack, type) => errors.Add(condition);
            Application.logMessageReceived += watch;
            RoleController me = fight.roleController;
            RoleController enemy = Enemy(fight);
            Assert.True(game.Run(() => !me.roleTrans.blnJumping, 5), "the hero did not land");
            float ground = me.transform.position.y;
            bool enemyShot = false;

            // The rocking bar (control mode 0) under the start's touch: pushed right the hero walks,
            // pushed up into its jump zone it jumps.
            GameObject bar = GameWidget.instance.moveContrl.gameObject;
            float x = me.transform.position.x;
            Device.Drag(bar, 150, 0, () => game.Wait(0.2f));
            Assert.True(me.transform.position.x > x + 0.5f, "no walk");
            Device.Drag(bar, 0, 150, () => game.Wait(0.1f));
            Assert.True(game.Run(() => me.transform.position.y > ground + 0.5f, 3), "no jump");

            // A skill button casts the skill: it costs its energy and goes on cooldown.
            Assert.True(game.Run(() => me.transform.position.y <= ground + 0.01f, 10), "no landing");
            SkillItem item = GameWidget.instance.skillTempParent.GetChild(0).GetComponent<SkillItem>();
            float cost = HashtableTool.GetVal<float>(GamePara.GetSkillConfig(item.skillId), "cost");
            Assert.True(game.Run(() => me.energy >= cost, 10));
            float energy = me.energy;
            Device.Click(item.gameObject);
            float cd;
            Assert.True(game.Run(() => me.status.skillCds.TryGetValue(item.skillId, out cd) && cd > 0, 2), "no cooldown");
            Assert.True(game.Run(() => me.energy <= energy - cost + 0.5f, 2), "no energy spent");

            // A tap on the enemy fires the normal attack, whose arrows hit it through MyPhysic2D (the
            // computer walks and jumps, so a run of arrows can miss it).
            Assert.True(game.Run(() =>
            {
                float attackCd;
                if (!me.status.skillCds.TryGetValue(me.attackSkill, out attackCd) || attackCd <= 0)
                {
                    Tap(fight, enemy.myCollider.coll.bounds.center);
                }
                enemyShot |= enemy.arrows.Exists(arrow => arrow.skillId == enemy.attackSkill);
                return enemy.hpSlider.value < enemy.hpSlider.maxValue;
            }, 45), "no damage");

            // The computer shoots its normal attack on its own (the crossbows' arrows are its too).
            Assert.True(game.Run(() => enemyShot |= enemy.arrows.Exists(arrow => arrow.skillId == enemy.attackSkill), 45), "the computer did not shoot");

            // Once the merge points are full (here at once), a merge button shows; a tap on it spends them on its rune.
            FightTopUI top = GameWidget.instance.fightTopUI;
            me.roleMage.magePoint = me.roleMage.myNeedPoint;
            Assert.True(game.Run(() => top.margeBtns.Exists(b => b.gameObject.activeInHierarchy), 3), "no merge button");
            float points = me.roleMage.magePoint;
            Device.Click(top.margeBtns.Find(b => b.gameObject.activeInHierarchy).gameObject);
            Assert.True(me.roleMage.magePoint < points, "no merge");

            // Each skill's affixes sit where their abilities read them, and none that starts once is started again.
            Application.logMessageReceived -= watch;
            Assert.DoesNotContain(errors, e => e.StartsWith("挂载错误") || e.StartsWith("重复启动"));
        }

        [Fact]
        public void DamageRatesCriticalsPenetrationAndTheEndsOfAFight()
        {
            FightController fight = StartFight();
            RoleController me = fight.roleController;
            RoleController enemy = Enemy(fight);
            HarmAble target = enemy.harmAble;
            float hp = target.slider.value = 300;
            int critical = HashtableTool.GetVal<int>(me.info, "critical");

            // Damage is multiplied by every rate and by harmAdd, then floored; a heal is not scaled.
            target.harmRate.AddRange(new float[] { 0.5f, 3f });
            fight.frameCount = critical + 1;
            target.Harm(10, me);
            Assert.Equal(hp -= Mathf.Floor(15 * GamePara.harmAdd), target.slider.value);
            target.Harm(-20, me);
            Assert.Equal(hp += 20, target.slider.value);
            target.harmRate.Clear();

            // A hit is critical (x1.5) when the frame count's remainder by 100 is at most the attacker's critical.
            fight.frameCount = 100 + critical;
            target.Harm(10, me);
            Assert.Equal(hp -= Mathf.Floor(15 * GamePara.harmAdd), target.slider.value);
            fight.frameCount = 100 + critical + 1;
            target.Harm(10, me);
            Assert.Equal(hp -= Mathf.Floor(10 * GamePara.harmAdd), target.slider.value);

            // Penetration: hardness wears it down and the harm falls by harmdiff; at zero the arrow bursts.
            SkillArrow arrow = SkillArrowManager.current.GetArrow("JS_80023", 0, 80023, me);
            arrow.PenetrationDiff(10, target.owner);
            Assert.Equal(30f, HashtableTool.GetVal<float>(arrow.info, "penetration"));
            Assert.Equal(18f, HashtableTool.GetVal<float>(arrow.info, "harm"), 3);
            arrow.PenetrationDiff(9999, target.owner);
            Assert.True(game.Run(() => !arrow.gameObject.activeSelf, 2), "the arrow went on");

            // On time the fight ends in a draw.
            fight.standaloneFrameCount = HashtableTool.GetVal<int>(GamePara.gameConfig, "normalFightTime") * 1000 / 120;
            GameObject dialog = game.Shown(Hud + "/settlementStartDialog", 10);
            Assert.True(game.Run(() => dialog.GetComponent<SettlementStartDialog>().draw.gameObject.activeSelf, 5), "no draw shown");
        }

        [Fact]
        public void LosingTheHeroAtTheDeathLimitLosesTheFight()
        {
            FightController fight = StartFight();
            RoleController me = fight.roleController;
            // A hit with no attacker behind it (an ownerless servant's, as the crossbows are).
            me.harmAble.Harm(me.hpSlider.value + 100, null);
            Assert.True(me.death);
            GameObject dialog = game.Shown(Hud + "/settlementStartDialog", 10);
            Assert.True(game.Run(() => dialog.GetComponent<SettlementStartDialog>().lose.gameObject.activeSelf, 5), "no loss shown");
            Assert.Equal(0, HashtableTool.GetVal<int>(FightController.data, "isWin", -1));
        }

        [Fact]
        public void EachHitOfASpearDealsTheSameHarm()
        {
            FightController fight = StartFight();
            RoleController me = fight.roleController;
            RoleController enemy = Enemy(fight);
            HarmAble target = enemy.harmAble;
            float hp = target.slider.value = 300;
            fight.frameCount = HashtableTool.GetVal<int>(me.info, "critical") + 1;

            // JS_80023's AF_J80023B (XG_1048) harms what the spear passes through, scaled by its owner's harm rate.
            me.status.harmRate.Add(2f);
            SkillArrow arrow = SkillArrowManager.current.GetArrow("JS_80023", 0, 80023, me);
            arrow.Init(me, me.transform.position, enemy.transform.position);
            arrow.MyStart(me);
            AbilityBase ability = arrow.allAffix.Find(a => a.ablility is Ability1048).ablility;
            ability.Execute(new TAEventPara(target, 0, 80023, me));
            float first = hp - target.slider.value;
            Assert.True(first > 0, "no harm");
            ability.Execute(new TAEventPara(target, 0, 80023, me));
            Assert.Equal(hp - 2 * first, target.slider.value);
            me.status.harmRate.Remove(2f);
        }

        [Fact]
        public void ATaskPausingItselfLeavesTheNextTaskItsStep()
        {
            FightController fight = StartFight();
            var manager = CzfFixedUpdateManager.current;
            int before = 0, after = 0;
            CzfCoroutine pausing = null;
            System.Collections.IEnumerator Count(Action step)
            {
                while (true)
                {
                    yield return CzfFixedUpdateManager.wait;
                    step();
                }
            }
            // As SkillServant.AddAction pauses the running action from inside a step.
            System.Collections.IEnumerator PauseSelf()
            {
                yield return CzfFixedUpdateManager.wait;
                manager.PauseTask(pausing);
                yield return CzfFixedUpdateManager.wait;
            }
            manager.StartTask(Count(() => before++), fight);
            pausing = manager.StartTask(PauseSelf(), fight);
            manager.StartTask(Count(() => after++), fight);
            Assert.True(game.Run(() => before > 5, 10), "the tasks did not run");
            Assert.Equal(before, after);
        }

        [Fact]
        public void StoppedCrossbowsShootNoMore()
        {
            FightController fight = StartFight();
            RoleController enemy = Enemy(fight);
            enemy.GetComponent<RoleAI>().StopAI();
            enemy.Move(0);
            // The crossbows (AF_Y10004A, XG_1134) shoot JS_10004 at a role standing on its ground; each
            // shot takes an arrow from the pool and starts it once more.
            var seen = new HashSet<KeyValuePair<SkillArrow, int>>();
            Func<int> shots = () =>
            {
                foreach (SkillArrow a in fight.GetComponentsInChildren<SkillArrow>())
                {
                    if (HashtableTool.GetVal<string>(a.info, "id") == "JS_10004")
                    {
                        seen.Add(new KeyValuePair<SkillArrow, int>(a, a.useCount));
                    }
                }
                return seen.Count;
            };
            Assert.True(game.Run(() => shots() > 0, 20), "the crossbows did not shoot");
            foreach (SkillServant crossbow in fight.teamL.servants.Concat(fight.teamR.servants).Where(s => s.perfabId == "YP_10004").ToList())
            {
                crossbow.MyStop();
            }
            game.Wait(1);
            int before = shots();
            Assert.False(game.Run(() => shots() > before, 6), "a stopped crossbow shot");
        }

        [Fact]
        public void ATowerHealsOnlyWhoStaysInItsRange()
        {
            FightController fight = StartFight();
            RoleController me = fight.roleController;
            Enemy(fight).GetComponent<RoleAI>().StopAI();
            // The guard tower's AF_Y80030G (CF_1014, XG_1020) heals its owner by 5 once the owner has
            // stayed its interval in the tower's range; leaving the range ends the count.
            float hp = me.hpSlider.value = 100;
            SkillServant tower = SkillServantManager.current.GetServant("YP_80030", me.transform.position, me, 0, 80030);
            bool touched = false;
            tower.OnTrigger += c => touched |= c.owner == me;
            Assert.True(game.Run(() => touched, 2), "the tower did not see its owner");
            me.transform.position += new Vector3(4, 0, 0);
            game.Wait(3);
            Assert.Equal(hp, me.hpSlider.value);
            me.transform.position -= new Vector3(4, 0, 0);
            SkillServantManager.current.GetServant("YP_80030", me.transform.position, me, 0, 80030);
            Assert.True(game.Run(() => me.hpSlider.value == hp + 5, 5), "no heal");
        }
    }
}
