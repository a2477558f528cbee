// The game server's stand-in: the answers to the client's calls (ZServer, KServer, CzfNetManager Call/Invok),
// computed from the user's state and the configs, in the forms the client's callbacks read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        Hashtable Login(Dictionary<string, string> f)
        {
            string account, password;
            f.TryGetValue("account", out account);
            f.TryGetValue("password", out password);
            var u = users.Find(x => x.account == account);
            if (u == null || u.password != password)
            {
                return new Hashtable { { "code", 1 }, { "msg", "账号或密码错误" } };
            }
            return LoginAnswer(u);
        }

        /// <summary>RegisterWgt.LoadCallBack handles -4 (account taken), -5 (name taken) and 2.</summary>
        Hashtable Register(Dictionary<string, string> f)
        {
            string account, password, name;
            f.TryGetValue("account", out account);
            f.TryGetValue("password", out password);
            f.TryGetValue("name", out name);
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(name))
            {
                return new Hashtable { { "code", 2 }, { "msg", "账号、密码和昵称不能为空" } };
            }
            if (users.Exists(x => x.account == account))
            {
                return new Hashtable { { "code", -4 }, { "msg", "账号已注册" } };
            }
            if (users.Exists(x => x.name == name))
            {
                return new Hashtable { { "code", -5 }, { "msg", "昵称已存在" } };
            }
            return LoginAnswer(NewUser(account, password, name));
        }

        Hashtable LoginAnswer(User u)
        {
            return new Hashtable { { "code", 0 }, { "msg", "ok" }, { "userid", u.id }, { "server", "127.0.0.1:" + socketPort } };
        }

        User Me(Conn c)
        {
            if (c.user == null)
            {
                throw new Fail(101, "未登录");
            }
            return c.user;
        }

        object Call(Conn c, string method, object[] args)
        {
            switch (method)
            {
                case "MLogin":
                    return MLogin(c, I(args[0]));
                case "Heart":
                    return new Hashtable
                    {
                        { "online_count", users.Count(u => u.main != null) },
                        { "global_notices", Arr(((object[])data["notices"]).Select(n => new Hashtable { { "content", n } })) }
                    };
                case "GetUser":
                    return UserTable(Me(c));
                case "GetAllRoles":
                    return Arr(Me(c).roles);
                case "GetAllFormation":
                    return Arr(Me(c).formations);
                case "GetUserMargeInfos":
                    return Arr(Me(c).marges);
                case "GetAllConfigs":
                    return configs;
                case "GetRankInfos":
                    return RankInfos();
                case "ChangeNowFormation":
                    return ChangeNowFormation(Me(c), I(args[0]));
                case "UpdateFormation":
                    return UpdateFormation(Me(c), I(args[0]), (string)args[1], I(args[2]));
                case "MargeLvUp":
                    return MargeLvUp(c, Me(c), I(args[0]));
                case "BuyShopItem":
                    return BuyShopItem(c, Me(c), I(args[0]), I(args[1]));
                case "SetGuide":
                    Me(c).guide = I(args[0]);
                    return Me(c).guide;
                case "SetControl":
                    Me(c).control = I(args[0]);
                    return Me(c).control;
                case "ApplyFriend":
                case "AgreeFriend":
                case "RefuseFriend":
                case "DeleteFriend":
                case "FriendEulogy":
                    return Friend(Me(c), method, I(args[0]));
                case "GetAllMail":
                case "SetReadType":
                case "GetMailPrize":
                case "DelMail":
                    return Mail(c, Me(c), method, args.Length > 0 ? I(args[0]) : 0);
                case "InRoom":
                    return InRoom(c, Me(c), I(args[0]));
                case "ReadyProgress":
                    return ReadyProgress(c, Me(c), I(args[0]), I(args[1]));
                case "UserDie":
                    return UserDie(c, I(args[0]), I(args[1]), I(args[2]));
                case "EventSync":
                    return EventSync(c, (Hashtable)args[0]);
            }
            throw new Fail(100, "未知方法:" + method);
        }

        /// <summary>
        /// The main connection's MLogin makes it the user's main connection (an older one is told CloseCon); the fight
        /// connection's MLogin (the user has a live main connection and a room) leaves the main one alone.
        /// </summary>
        Hashtable MLogin(Conn c, int userId)
        {
            var u = FindUser(userId);
            if (u == null)
            {
                throw new Fail(101, "用户不存在");
            }
            c.user = u;
            bool fight = u.main != null && u.main != c && rooms.Exists(r => !r.ended && r.ids.Contains(u.id));
            if (!fight && u.main != c)
            {
                if (u.main != null)
                {
                    Push(u.main, "CloseCon", "账号在其他地方登录");
                }
                u.main = c;
            }
            return UserTable(u);
        }

        void Closed(Conn c)
        {
            if (c.user != null && c.user.main == c)
            {
                c.user.main = null;
            }
            if (c.room != null)
            {
                LeaveRoom(c);
            }
        }

        object[] RankInfos()
        {
            var rows = ((object[])data["rankRobots"]).Cast<Hashtable>()
                .Select(r => new Hashtable { { "id", 0 }, { "name", S(r["name"]) }, { "weiwang", I(r["weiwang"]) }, { "head", S(r["head"]) } })
                .Concat(users.Select(u => new Hashtable { { "id", u.id }, { "name", u.name }, { "weiwang", u.weiwang }, { "head", u.head.ToString() } }))
                .OrderByDescending(r => (int)r["weiwang"]).ToList();
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i]["rank"] = i + 1;
            }
            return Arr(rows);
        }

        Hashtable Formation(User u, int formationId)
        {
            var f = u.formations.Find(x => I(x["id"]) == formationId);
            if (f == null)
            {
                throw new Fail(102, "阵容不存在");
            }
            return f;
        }

        int ChangeNowFormation(User u, int formationId)
        {
            u.nowformation = I(Formation(u, formationId)["id"]);
            return u.nowformation;
        }

        Hashtable UpdateFormation(User u, int formationId, string skillIds, int roleId)
        {
            var f = Formation(u, formationId);
            if (I(f["roleid"]) != roleId)
            {
                throw new Fail(102, "阵容与角色不符");
            }
            foreach (var id in skillIds.Split(','))
            {
                if (!skills.ContainsKey(I(id)))
                {
                    throw new Fail(102, "技能不存在:" + id);
                }
            }
            f["skills"] = skillIds;
            return f;
        }

        Hashtable Marge(User u, int skillId)
        {
            return u.marges.Find(m => I(m["skillid"]) == skillId);
        }

        /// <summary>
        /// Raises a skill one level (level 0 to 1 activates it): coin from gamepara margeLvUpCost{quality}_{lv+1},
        /// elements from the next level's lvpucost2 "di|shui|huo|feng"; the current level's exp goes to the skill's hero.
        /// </summary>
        Hashtable MargeLvUp(Conn c, User u, int skillId)
        {
            var marge = Marge(u, skillId);
            Hashtable skill;
            if (marge == null || !skills.TryGetValue(skillId, out skill))
            {
                throw new Fail(102, "未拥有该技能");
            }
            int lv = I(marge["skilllv"]);
            int quality = I(skill["quality"]);
            int maxLv = quality == 1 ? 12 : quality == 2 ? 9 : quality == 3 ? 6 : 3;
            Hashtable next;
            if (lv >= maxLv || !margeLv.TryGetValue(skillId + "_" + (lv + 1), out next))
            {
                throw new Fail(105, "已升至最大等级");
            }
            int coin = Para("margeLvUpCost" + quality + "_" + (lv + 1));
            var cost = (S(next["lvpucost2"]) ?? "0|0|0|0").Split('|').Select(I).Concat(new int[4]).ToArray();
            if (u.coin < coin)
            {
                throw new Fail(103, "金币不足");
            }
            if (u.di < cost[0] || u.shui < cost[1] || u.huo < cost[2] || u.feng < cost[3])
            {
                throw new Fail(104, "元素精粹不足");
            }
            u.coin -= coin;
            u.di -= cost[0];
            u.shui -= cost[1];
            u.huo -= cost[2];
            u.feng -= cost[3];
            marge["skilllv"] = lv + 1;
            Hashtable now;
            var role = u.roles.Find(r => I(r["roleid"]) == I(skill["roleid"]));
            if (role != null && margeLv.TryGetValue(skillId + "_" + lv, out now))
            {
                AddExp(role, I(now["exp"]));
            }
            Push(u.main ?? c, "RefreshCoin", u.coin);
            return marge;
        }

        /// <summary>Hero exp with level-ups from roleexp: level lv+1 needs its upexp.</summary>
        void AddExp(Hashtable role, int exp)
        {
            var roleExp = configs["roleexp"] as Hashtable ?? new Hashtable();
            int lv = I(role["lv"]);
            exp += I(role["exp"]);
            Hashtable next;
            while ((next = roleExp.Values.Cast<Hashtable>().FirstOrDefault(r => I(r["level"]) == lv + 1)) != null && exp >= I(next["upexp"]))
            {
                exp -= I(next["upexp"]);
                lv++;
            }
            role["lv"] = lv;
            role["exp"] = exp;
        }

        /// <summary>
        /// A shop draw (type 0 skills, 1 elements; shopId 0 one, 1 ten) at the price prizeguizetb gives for the
        /// user's rank tier. A drawn skill is a fragment: a new skill joins at level 0, ready to activate.
        /// The reply names the earth won "tu", as BoughtDialog reads it (the user's own count is "di").
        /// </summary>
        Hashtable BuyShopItem(Conn c, User u, int type, int shopId)
        {
            int tier = DuanWeiId(u.weiwang);
            var prize = Rows("prizeguizetb").Cast<Hashtable>().FirstOrDefault(r => I(r["arenalv"]) == tier && I(r["tag"]) == type);
            if (prize == null || (type != 0 && type != 1) || (shopId != 0 && shopId != 1))
            {
                throw new Fail(102, "商品不存在");
            }
            int price = I(prize[shopId == 0 ? "singleconsume" : "tenconsume"]);
            if (u.coin < price)
            {
                throw new Fail(103, "您的金币不足");
            }
            u.coin -= price;
            int count = shopId == 0 ? 1 : 10;
            var got = new Hashtable { { "tu", 0 }, { "shui", 0 }, { "huo", 0 }, { "feng", 0 } };
            var drawn = new List<int>[] { new List<int>(), new List<int>(), new List<int>() };
            var pool = skills.Values.Where(s => I(s["quality"]) >= 1 && I(s["quality"]) <= 3 && margeLv.ContainsKey(I(s["id"]) + "_1")
                && (I(s["roleid"]) == 0 || u.roles.Exists(r => I(r["roleid"]) == I(s["roleid"])))).ToList();
            for (int i = 0; i < count; i++)
            {
                if (type == 0 && pool.Count > 0)
                {
                    var skill = pool[random.Next(pool.Count)];
                    int id = I(skill["id"]);
                    drawn[I(skill["quality"]) - 1].Add(id);
                    var marge = Marge(u, id);
                    if (marge == null)
                    {
                        u.marges.Add(new Hashtable { { "skillid", id }, { "skilllv", 0 }, { "fragments", 1 }, { "userid", u.id } });
                    }
                    else
                    {
                        marge["fragments"] = I(marge["fragments"]) + 1;
                    }
                }
                else
                {
                    string element = new[] { "tu", "shui", "huo", "feng" }[random.Next(4)];
                    got[element] = (int)got[element] + random.Next(5, 16);
                }
            }
            u.di += (int)got["tu"];
            u.shui += (int)got["shui"];
            u.huo += (int)got["huo"];
            u.feng += (int)got["feng"];
            got["green"] = Arr(drawn[0]);
            got["blue"] = Arr(drawn[1]);
            got["purple"] = Arr(drawn[2]);
            Push(u.main ?? c, "RefreshCoin", u.coin);
            return got;
        }

        object Friend(User u, string method, int friendId)
        {
            var f = FindUser(friendId);
            if (f == null || f == u)
            {
                throw new Fail(102, "用户不存在");
            }
            switch (method)
            {
                case "ApplyFriend":
                    if (u.friends.ContainsKey(f.id))
                    {
                        throw new Fail(106, "已经是好友");
                    }
                    if (!f.applys.Contains(u.id))
                    {
                        f.applys.Add(u.id);
                    }
                    return "ok";
                case "AgreeFriend":
                case "RefuseFriend":
                    if (!u.applys.Remove(f.id))
                    {
                        throw new Fail(106, "没有该好友申请");
                    }
                    if (method == "RefuseFriend")
                    {
                        return "ok";
                    }
                    u.friends[f.id] = DateTime.MinValue;
                    f.friends[u.id] = DateTime.MinValue;
                    f.applys.Remove(u.id);
                    return FriendRow(f, DateTime.MinValue);
                case "DeleteFriend":
                    if (!u.friends.Remove(f.id))
                    {
                        throw new Fail(106, "不是好友");
                    }
                    f.friends.Remove(u.id);
                    return "ok";
                default:
                    DateTime last;
                    if (!u.friends.TryGetValue(f.id, out last))
                    {
                        throw new Fail(106, "不是好友");
                    }
                    if (last.Date == DateTime.Now.Date)
                    {
                        throw new Fail(107, "今天已经点过赞了");
                    }
                    u.friends[f.id] = DateTime.Now;
                    f.popularity++;
                    return f.popularity;
            }
        }

        /// <summary>Mails: readtype 0 unread, 1 read, 2 attachment taken; appendix "type,value,count|…" as ZResTool reads it.</summary>
        object Mail(Conn c, User u, string method, int mailId)
        {
            if (method == "GetAllMail")
            {
                return Arr(u.mails);
            }
            var mail = u.mails.Find(m => I(m["id"]) == mailId);
            if (mail == null)
            {
                throw new Fail(102, "邮件不存在");
            }
            if (method == "DelMail")
            {
                u.mails.Remove(mail);
            }
            else if (method == "SetReadType")
            {
                mail["readtype"] = Math.Max(1, I(mail["readtype"]));
            }
            else
            {
                string appendix = S(mail["appendix"]);
                if (string.IsNullOrEmpty(appendix) || I(mail["readtype"]) == 2)
                {
                    throw new Fail(108, "没有可领取的附件");
                }
                foreach (var item in appendix.Split('|'))
                {
                    var p = item.Split(',');
                    if (p[0] == "1")
                    {
                        u.coin += I(p[1]);
                    }
                    else if (p[0] == "2")
                    {
                        u.gem += I(p[1]);
                    }
                    else if (p[0] == "4")
                    {
                        var marge = Marge(u, I(p[1]));
                        if (marge == null)
                        {
                            u.marges.Add(new Hashtable { { "skillid", I(p[1]) }, { "skilllv", 0 }, { "fragments", I(p[2]) }, { "userid", u.id } });
                        }
                        else
                        {
                            marge["fragments"] = I(marge["fragments"]) + I(p[2]);
                        }
                    }
                }
                mail["readtype"] = 2;
                Push(u.main ?? c, "RefreshCoin", u.coin);
                Push(u.main ?? c, "RefreshGem", u.gem);
            }
            Push(u.main ?? c, "RefreshMailCount", u.mails.Count(m => I(m["readtype"]) == 0));
            return mail;
        }
    }
}
