// The game server's stand-in: its data. The files beside the program (configs.json, newuser.json, data.json)
// read through LitJson into Hashtables and object[] with WelviTor-encodable values, and the users' state in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        class User
        {
            public int id;
            public string account;
            public string password;
            public string name;
            public int head;
            public int coin;
            public int gem;
            public int di;
            public int shui;
            public int huo;
            public int feng;
            public int guide;
            public int control;
            public int nowformation;
            public int weiwang;
            public int win;
            public int lose;
            public int popularity;
            public int todayCoin;
            public DateTime coinDay;
            public List<Hashtable> roles = new List<Hashtable>();
            public List<Hashtable> formations = new List<Hashtable>();
            public List<Hashtable> marges = new List<Hashtable>();
            public List<Hashtable> mails = new List<Hashtable>();
            public List<int> applys = new List<int>();
            /// <summary>Friend id to the day this user last praised them.</summary>
            public Dictionary<int, DateTime> friends = new Dictionary<int, DateTime>();
            public int mailId;
            public Conn main;
        }

        Hashtable data;
        Hashtable newUser;
        /// <summary>The GetAllConfigs result: row tables keyed by their id, gamepara and skillMargeLv as arrays.</summary>
        Hashtable configs;
        Dictionary<int, Hashtable> skills = new Dictionary<int, Hashtable>();
        Dictionary<int, Hashtable> roleTemplates = new Dictionary<int, Hashtable>();
        Dictionary<string, Hashtable> margeLv = new Dictionary<string, Hashtable>();
        Dictionary<string, string> gamepara = new Dictionary<string, string>();
        readonly List<User> users = new List<User>();
        readonly Random random = new Random(1);
        int nextUserId = 10001;
        int nextFormationId = 1;

        void LoadData()
        {
            string dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            data = (Hashtable)ReadJson(Path.Combine(dir, "data.json"));
            newUser = (Hashtable)ReadJson(Path.Combine(dir, "newuser.json"));
            var raw = (Hashtable)ReadJson(Path.Combine(dir, "configs.json"));
            configs = new Hashtable();
            foreach (DictionaryEntry e in raw)
            {
                var rows = e.Value as object[];
                string name = (string)e.Key;
                if (rows != null && name != "gamepara" && name != "skillMargeLv")
                {
                    var table = new Hashtable();
                    for (int i = 0; i < rows.Length; i++)
                    {
                        var row = (Hashtable)rows[i];
                        table[row["id"] ?? row["level"] ?? i] = row;
                    }
                    configs[name] = table;
                }
                else
                {
                    configs[name] = e.Value;
                }
            }
            foreach (Hashtable row in Rows("skillTemplate"))
            {
                skills[I(row["id"])] = row;
            }
            foreach (Hashtable row in Rows("roleTemplate"))
            {
                roleTemplates[I(row["id"])] = row;
            }
            foreach (Hashtable row in (object[])configs["skillMargeLv"] ?? new object[0])
            {
                margeLv[I(row["skillid"]) + "_" + I(row["lv"])] = row;
            }
            foreach (Hashtable row in (object[])configs["gamepara"] ?? new object[0])
            {
                gamepara[S(row["key"])] = S(row["value"]);
            }
            foreach (Hashtable a in (object[])data["accounts"])
            {
                var u = NewUser(S(a["account"]), S(a["password"]), S(a["name"]));
                foreach (var f in typeof(User).GetFields())
                {
                    if (f.FieldType == typeof(int) && a.ContainsKey(f.Name) && f.Name != "id")
                    {
                        f.SetValue(u, I(a[f.Name]));
                    }
                }
            }
        }

        static object ReadJson(string path)
        {
            return FromJson(JsonMapper.ToObject(File.ReadAllText(path)));
        }

        /// <summary>WelviTor has no double: integral numbers become int (long beyond it), others float.</summary>
        static object FromJson(JsonData j)
        {
            if (j == null)
            {
                return null;
            }
            if (j.IsObject)
            {
                var ht = new Hashtable();
                foreach (string key in j.Keys)
                {
                    ht[key] = FromJson(j[key]);
                }
                return ht;
            }
            if (j.IsArray)
            {
                var array = new object[j.Count];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = FromJson(j[i]);
                }
                return array;
            }
            if (j.IsString)
            {
                return (string)j;
            }
            if (j.IsBoolean)
            {
                return (bool)j;
            }
            double d = j.IsDouble ? (double)j : j.IsLong ? (long)j : (int)j;
            if (d == Math.Floor(d))
            {
                if (d >= int.MinValue && d <= int.MaxValue)
                {
                    return (int)d;
                }
                if (!j.IsDouble)
                {
                    return (long)j;
                }
            }
            return (float)d;
        }

        IEnumerable Rows(string table)
        {
            var ht = configs[table] as Hashtable;
            return ht == null ? (IEnumerable)new object[0] : ht.Values;
        }

        int Para(string key, int def = 0)
        {
            string value;
            return gamepara.TryGetValue(key, out value) ? I(value) : def;
        }

        static int I(object o)
        {
            if (o == null)
            {
                return 0;
            }
            var s = o as string;
            if (s != null)
            {
                double d;
                return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
            return Convert.ToInt32(o, CultureInfo.InvariantCulture);
        }

        static string S(object o)
        {
            return o == null ? null : Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        static object[] Arr<T>(IEnumerable<T> items)
        {
            return items.Cast<object>().ToArray();
        }

        User NewUser(string account, string password, string name)
        {
            var u = new User { id = nextUserId++, account = account, password = password, name = name };
            u.head = I(newUser["head"] ?? data["head"]);
            u.coin = I(newUser["coin"]);
            u.gem = I(newUser["gem"]);
            u.di = I(newUser["di"]);
            u.shui = I(newUser["shui"]);
            u.huo = I(newUser["huo"]);
            u.feng = I(newUser["feng"]);
            u.guide = I(newUser["guide"]);
            u.control = I(newUser["control"]);
            u.weiwang = I(data["startWeiwang"]);
            foreach (Hashtable r in (object[])newUser["roles"])
            {
                u.roles.Add(new Hashtable { { "roleid", I(r["roleid"]) }, { "lv", Math.Max(1, I(r["lv"])) }, { "exp", 0 }, { "userid", u.id } });
            }
            foreach (Hashtable f in (object[])newUser["formations"])
            {
                var list = f["skills"] as object[];
                string skillIds = list == null ? S(f["skills"]) : string.Join(",", list.Select(S));
                u.formations.Add(new Hashtable { { "id", nextFormationId++ }, { "roleid", I(f["roleid"]) }, { "skills", skillIds }, { "userid", u.id } });
            }
            var now = u.formations.Find(f => I(f["roleid"]) == I(newUser["nowformation"])) ?? u.formations[0];
            u.nowformation = I(now["id"]);
            foreach (Hashtable s in (object[])newUser["skills"])
            {
                u.marges.Add(new Hashtable { { "skillid", I(s["skillid"]) }, { "skilllv", I(s["skilllv"]) }, { "fragments", 0 }, { "userid", u.id } });
            }
            foreach (Hashtable m in (object[])data["mails"])
            {
                u.mails.Add(new Hashtable
                {
                    { "id", ++u.mailId }, { "title", S(m["title"]) }, { "content", S(m["content"]) },
                    { "appendix", S(m["appendix"]) ?? string.Empty }, { "createtime", DateTime.Now }, { "readtype", 0 }
                });
            }
            users.Add(u);
            return u;
        }

        User FindUser(int id)
        {
            return users.Find(u => u.id == id);
        }

        /// <summary>The user as MLogin and GetUser give it (ZUserData.SetUser and the screens read it).</summary>
        Hashtable UserTable(User u)
        {
            var friends = u.friends.Select(f => FriendRow(FindUser(f.Key), f.Value));
            var applys = u.applys.Select(a => FriendRow(FindUser(a), DateTime.MinValue));
            return new Hashtable
            {
                { "id", u.id }, { "name", u.name }, { "head", u.head }, { "coin", u.coin }, { "gem", u.gem },
                { "di", u.di }, { "shui", u.shui }, { "huo", u.huo }, { "feng", u.feng },
                { "nowformation", u.nowformation }, { "control", u.control }, { "guide", u.guide },
                { "fight_1v1", u.weiwang + "|" + u.win + "|" + u.lose }, { "popularity", u.popularity },
                { "friends", Arr(friends) }, { "applys", Arr(applys) }
            };
        }

        /// <summary>A row of the friend and application lists (FriendMessageBg, MyFriendTemp, ApplyMessageBg).</summary>
        Hashtable FriendRow(User f, DateTime lasteulogy)
        {
            return new Hashtable
            {
                { "id", f.id }, { "firendid", f.id }, { "name", f.name }, { "head", f.head.ToString() },
                { "popularity", f.popularity }, { "weiwang", f.weiwang }, { "lasteulogy", lasteulogy },
                { "online", f.main != null }
            };
        }

        /// <summary>The rank tier (duanweitb id) whose "min~max" weiwang range holds the points, as GamePara.GetDuanWei.</summary>
        Hashtable DuanWei(int point)
        {
            foreach (Hashtable d in Rows("duanweitb"))
            {
                var range = S(d["weiwang"]).Split('~');
                if (I(range[0]) <= point && I(range[1]) > point)
                {
                    return d;
                }
            }
            return null;
        }

        int DuanWeiId(int point)
        {
            var d = DuanWei(point);
            return d == null ? 1 : I(d["id"]);
        }
    }
}
