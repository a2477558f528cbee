// The game server's stand-in: matching, fight rooms, the frame relay and the fight's end.
// A room's table is the one LoadingConfig.OpenDialogTask builds for a practice fight, for every side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace GameServer
{
    public partial class Server
    {
        const int FrameMilliseconds = 120;
        const int EndDelayFrames = 4;

        class Wait
        {
            public User user;
            public string type;
            public DateTime since;
        }

        class Room
        {
            public int id;
            /// <summary>The sides' ids in FightController.idList order: even places left, odd places right.</summary>
            public List<int> ids = new List<int>();
            public List<int> humans = new List<int>();
            public Hashtable table;
            public Dictionary<int, Conn> conns = new Dictionary<int, Conn>();
            public Dictionary<int, int> progress = new Dictionary<int, int>();
            public Dictionary<int, Queue<Hashtable>> uploads = new Dictionary<int, Queue<Hashtable>>();
            public Dictionary<int, int> deaths = new Dictionary<int, int>();
            public Dictionary<int, int> kills = new Dictionary<int, int>();
            public bool started;
            public bool ended;
            public int frame;
            /// <summary>Once decided, the frame after which EndFight goes out (the last frames carry the killer), and the winner (-1 a draw).</summary>
            public int endFrame = -1;
            public int winTeam;
        }

        readonly List<Wait> waiting = new List<Wait>();
        readonly List<Room> rooms = new List<Room>();
        int nextRoomId = 1001;

        #region Matching (HTTP)

        static int Size(string type)
        {
            return type == "2v2" ? 4 : 2;
        }

        string Matching(Dictionary<string, string> f)
        {
            var u = FindUser(I(f["userid"]));
            string type = f["type"];
            if (u != null && (type == "1v1" || type == "2v2"))
            {
                waiting.RemoveAll(w => w.user == u);
                rooms.RemoveAll(r => !r.started && r.humans.Contains(u.id));
                waiting.Add(new Wait { user = u, type = type, since = DateTime.Now });
                var same = waiting.Where(w => w.type == type).Take(Size(type)).ToList();
                if (same.Count == Size(type))
                {
                    NewRoom(type, same);
                }
            }
            return "OK";
        }

        string CancelMatching(Dictionary<string, string> f)
        {
            waiting.RemoveAll(w => w.user.id == I(f["userid"]));
            return "OK";
        }

        /// <summary>Empty while waiting; after data.json's matchWaitSeconds the waiting users get computer players.</summary>
        Hashtable CheckMatching(Dictionary<string, string> f)
        {
            int userId = I(f["userid"]);
            var w = waiting.Find(x => x.user.id == userId);
            if (w != null && (DateTime.Now - w.since).TotalSeconds >= I(data["matchWaitSeconds"]))
            {
                NewRoom(w.type, waiting.Where(x => x.type == w.type).Take(Size(w.type)).ToList());
            }
            var room = rooms.Find(r => !r.ended && r.humans.Contains(userId) && !r.conns.ContainsKey(userId));
            if (room == null)
            {
                return new Hashtable();
            }
            return new Hashtable { { "host", "127.0.0.1" }, { "port", socketPort }, { "room_id", room.id } };
        }

        void NewRoom(string type, List<Wait> matched)
        {
            var room = new Room { id = nextRoomId++ };
            var sides = new Hashtable[] { new Hashtable(), new Hashtable(), new Hashtable() };
            var npcIds = new List<int>();
            var names = (object[])data["npcNames"];
            for (int i = 0; i < Size(type); i++)
            {
                // A computer player copies the first player's hero, skills and levels, as the practice fight does.
                var u = i < matched.Count ? matched[i].user : matched[0].user;
                int id = i < matched.Count ? u.id : -1 - npcIds.Count;
                var form = new Hashtable(u.formations.Find(x => I(x["id"]) == u.nowformation) ?? u.formations[0]);
                int roleId = I(form["roleid"]);
                form["rolelv"] = I(u.roles.Find(r => I(r["roleid"]) == roleId)?["lv"]);
                form["userid"] = id;
                sides[0][id] = new Hashtable
                {
                    { "id", id }, { "info", u.weiwang + "|" + u.win + "|" + u.lose }, { "roleid", roleId },
                    { "name", id < 0 ? S(names[npcIds.Count % names.Length]) : u.name }, { "team", i % 2 }, { "head", u.head }
                };
                sides[1][id] = form;
                sides[2][id] = Arr(u.marges.Select(m => new Hashtable(m) { ["userid"] = id }));
                room.ids.Add(id);
                if (id < 0)
                {
                    npcIds.Add(id);
                }
                else
                {
                    room.humans.Add(id);
                    room.uploads[id] = new Queue<Hashtable>();
                    waiting.Remove(matched[i]);
                }
            }
            room.table = new Hashtable
            {
                { "type", type }, { "tick", DateTime.Now.Ticks }, { "users", sides[0] }, { "formations", sides[1] },
                { "userMarges", sides[2] }, { "idList", Arr(room.ids) }, { "npcIds", Arr(npcIds) },
                { "mapL", MapId(sides[1], room.ids[0]) }, { "mapR", MapId(sides[1], room.ids[1]) }
            };
            rooms.Add(room);
        }

        string MapId(Hashtable formations, int id)
        {
            Hashtable role;
            roleTemplates.TryGetValue(I(((Hashtable)formations[id])["roleid"]), out role);
            return role == null ? null : S(role["mapid"]);
        }

        #endregion

        #region The fight connection

        Room MyRoom(User u, int roomId)
        {
            var room = rooms.Find(r => r.id == roomId && !r.ended && r.humans.Contains(u.id));
            if (room == null)
            {
                throw new Fail(109, "房间不存在");
            }
            return room;
        }

        /// <summary>The fight table for this side: index 1 (the first player) drives the computer players (RoleAI).</summary>
        Hashtable InRoom(Conn c, User u, int roomId)
        {
            var room = MyRoom(u, roomId);
            room.conns[u.id] = c;
            c.room = room;
            var table = new Hashtable(room.table);
            table["index"] = room.humans.IndexOf(u.id) + 1;
            return table;
        }

        /// <summary>Every side's loading progress; the frames start when every player has reached 100.</summary>
        Hashtable ReadyProgress(Conn c, User u, int roomId, int progress)
        {
            var room = MyRoom(u, roomId);
            room.progress[u.id] = progress;
            if (room.humans.All(id => room.progress.ContainsKey(id) && room.progress[id] >= 100))
            {
                room.started = true;
            }
            var all = new Hashtable();
            foreach (int id in room.ids)
            {
                all[id] = id < 0 ? 100 : room.progress.ContainsKey(id) ? room.progress[id] : 0;
            }
            return all;
        }

        /// <summary>
        /// FightController.SendSyncFrame: Call(null, roomId, frame), the frame's tables keyed by role index. Frames sent
        /// before the room started are dropped: Relay takes one a tick, so they would hold every later frame back.
        /// </summary>
        void Upload(Conn c, object[] args)
        {
            var room = c.room;
            if (room != null && room.started && c.user != null && args.Length > 1 && I(args[0]) == room.id && args[1] is Hashtable)
            {
                room.uploads[c.user.id].Enqueue((Hashtable)args[1]);
            }
        }

        /// <summary>RoleController.RoleDie: every side reports each death; a side whose players all reached maxDeathCount loses.</summary>
        object UserDie(Conn c, int roomId, int userId, int deathCount)
        {
            var room = MyRoom(Me(c), roomId);
            int known;
            room.deaths.TryGetValue(userId, out known);
            room.deaths[userId] = Math.Max(known, deathCount);
            int max = Para("maxDeathCount", 3);
            for (int team = 0; team < 2; team++)
            {
                if (room.endFrame < 0 && room.ids.Where((id, i) => i % 2 == team).All(id => room.deaths.ContainsKey(id) && room.deaths[id] >= max))
                {
                    room.endFrame = room.frame + EndDelayFrames;
                    room.winTeam = 1 - team;
                }
            }
            return room.deaths[userId];
        }

        object EventSync(Conn c, Hashtable ht)
        {
            if (c.room != null)
            {
                foreach (var other in c.room.conns.Values)
                {
                    Push(other, "EventSync", ht);
                }
            }
            return ht;
        }

        void LeaveRoom(Conn c)
        {
            var room = c.room;
            if (room.conns.ContainsKey(c.user.id) && room.conns[c.user.id] == c)
            {
                room.conns.Remove(c.user.id);
            }
            if (room.started && room.conns.Count == 0)
            {
                room.ended = true;
                rooms.Remove(room);
            }
        }

        #endregion

        #region Relay and the end

        void RelayLoop()
        {
            var clock = Stopwatch.StartNew();
            long next = FrameMilliseconds;
            while (running)
            {
                long wait = next - clock.ElapsedMilliseconds;
                if (wait > 0)
                {
                    Thread.Sleep((int)wait);
                }
                next += FrameMilliseconds;
                lock (sync)
                {
                    foreach (var room in rooms.Where(r => r.started && !r.ended).ToArray())
                    {
                        Relay(room);
                    }
                }
            }
        }

        /// <summary>
        /// One SyncCallBack frame: (byte)0 the frame number, and each role's table keyed by its role id (byte 1),
        /// taking at most one upload from each player. A (byte)18 in a role's table names its killer.
        /// </summary>
        void Relay(Room room)
        {
            var frame = new Hashtable();
            foreach (var queue in room.uploads.Values)
            {
                if (queue.Count == 0)
                {
                    continue;
                }
                foreach (var item in queue.Dequeue().Values.OfType<Hashtable>().Where(x => x.ContainsKey((byte)1)))
                {
                    int roleId = I(item[(byte)1]);
                    var merged = frame[roleId] as Hashtable ?? new Hashtable();
                    foreach (DictionaryEntry e in item)
                    {
                        merged[e.Key] = e.Value;
                    }
                    frame[roleId] = merged;
                    if (item.ContainsKey((byte)18))
                    {
                        int killer = I(item[(byte)18]);
                        int kills;
                        room.kills.TryGetValue(killer, out kills);
                        room.kills[killer] = kills + 1;
                    }
                }
            }
            frame[(byte)0] = room.frame;
            foreach (var c in room.conns.Values.ToArray())
            {
                Push(c, "SyncCallBack", frame);
            }
            room.frame++;
            int seconds = Para("normalFightTime");
            if (room.endFrame < 0 && seconds > 0 && room.frame * FrameMilliseconds >= seconds * 1000)
            {
                int left = room.ids.Where((id, i) => i % 2 == 0).Sum(id => room.deaths.ContainsKey(id) ? room.deaths[id] : 0);
                int right = room.ids.Where((id, i) => i % 2 == 1).Sum(id => room.deaths.ContainsKey(id) ? room.deaths[id] : 0);
                room.endFrame = room.frame;
                room.winTeam = left < right ? 0 : left > right ? 1 : -1;
            }
            if (room.endFrame >= 0 && room.frame >= room.endFrame)
            {
                EndRoom(room, room.winTeam);
            }
        }

        /// <summary>EndFight to each player: isWin 1, 0 or 2 (draw), the prize and the box score as the settlement screens read them.</summary>
        void EndRoom(Room room, int winTeam)
        {
            room.ended = true;
            rooms.Remove(room);
            var users = (Hashtable)room.table["users"];
            var forms = (Hashtable)room.table["formations"];
            var box = new Hashtable();
            int best = room.ids.Where((id, i) => i % 2 == winTeam).OrderByDescending(id => room.kills.ContainsKey(id) ? room.kills[id] : 0).FirstOrDefault();
            for (int i = 0; i < room.ids.Count; i++)
            {
                int id = room.ids[i];
                int kill = room.kills.ContainsKey(id) ? room.kills[id] : 0;
                int death = room.deaths.ContainsKey(id) ? room.deaths[id] : 0;
                var form = (Hashtable)forms[id];
                box[id] = new Hashtable
                {
                    { "userid", id }, { "team", i % 2 }, { "kill", kill }, { "death", death }, { "damage", 0 },
                    { "mvp", winTeam >= 0 && id == best ? 1 : 0 }, { "KDA", (float)kill / Math.Max(1, death) },
                    { "name", ((Hashtable)users[id])["name"] }, { "roleId", form["roleid"] }, { "roleLv", form["rolelv"] },
                    { "skills", form["skills"] },
                    { "roles", new object[] { new Hashtable { { "roleId", form["roleid"] }, { "skills", form["skills"] }, { "damage", 0 } } } }
                };
            }
            for (int i = 0; i < room.ids.Count; i++)
            {
                var u = FindUser(room.ids[i]);
                if (u == null)
                {
                    continue;
                }
                int isWin = winTeam < 0 ? 2 : i % 2 == winTeam ? 1 : 0;
                var end = new Hashtable { { (byte)254, room.id }, { "isWin", isWin }, { "prize", Settle(u, isWin, S(room.table["type"]) == "1v1") }, { "boxscore", box } };
                Conn c;
                if (room.conns.TryGetValue(u.id, out c))
                {
                    Push(c, "EndFight", end);
                }
                Push(u.main, "RefreshCoin", u.coin);
            }
        }

        /// <summary>
        /// The prize as SettlementStartDialog reads it: {0 coin won, 1 rank points won, 2 coin won today, 3 rank points now}.
        /// A win earns arenaprize's winnergetgold for the tier, up to duanweitb's daymaxcoin a day. Only 1v1 moves the rank
        /// points and the record ("2V2胜负不影响威望", MainWidge).
        /// </summary>
        Hashtable Settle(User u, int isWin, bool ranked)
        {
            if (u.coinDay != DateTime.Now.Date)
            {
                u.coinDay = DateTime.Now.Date;
                u.todayCoin = 0;
            }
            int coin = 0, points = 0;
            if (isWin == 1)
            {
                var prizes = configs["arenaprize"] as Hashtable ?? new Hashtable();
                var prize = prizes.Values.Cast<Hashtable>().FirstOrDefault(p => I(p["id"]) == DuanWeiId(u.weiwang));
                coin = prize == null ? 0 : I(prize["winnergetgold"]);
                int dayMax = I(DuanWei(u.weiwang)?["daymaxcoin"]);
                if (dayMax > 0)
                {
                    coin = Math.Max(0, Math.Min(coin, dayMax - u.todayCoin));
                }
                if (ranked)
                {
                    points = I(data["winWeiwang"]);
                    u.win++;
                }
            }
            else if (isWin == 0 && ranked)
            {
                points = -Math.Min(I(data["loseWeiwang"]), u.weiwang);
                u.lose++;
            }
            u.coin += coin;
            u.todayCoin += coin;
            u.weiwang += points;
            return new Hashtable { { 0, coin }, { 1, points }, { 2, u.todayCoin }, { 3, u.weiwang } };
        }

        #endregion
    }
}
