/*
 * Collects every effect, sound, model and trail asset name that a skill or a map reaches through
 * the skill data tables, so the assets can be listed, indexed and merged. The static Check methods
 * of MyAssetInfo read rows from GamePara's skill, arrow, servant and affix tables. They recurse
 * through affixes and add a MyAssetInfo for each non-empty asset column to a shared
 * MyAssetInfoGroup. The group's id sets act as visited marks that stop repeated and cyclic walks,
 * and its asset sets drop entries whose asset name is already present. Once collection is done,
 * FormatAsset builds name sets and per-skill and per-name indexes, Merge folds one group into
 * another and sums counts for shared names, and ToString prints each category.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// One asset reference: the asset name, plus the table, row id and column it was read from.
/// Equality and hashing use the name alone, so two references to the same asset from different
/// skills count as one entry in a HashSet.
/// </summary>
public class MyAssetInfo {
    /// <summary>
    /// The root skill the whole walk started from, not the nested skill, arrow or servant whose row
    /// named the asset; map and seeded assets use 0.
    /// </summary>
    public int skillId;
    public string name;
    public string tableName;
    public string tableId;
    public string tableKey;

    /// <summary>
    /// How many groups referenced this asset; Merge adds the other group's count into the entry it
    /// keeps for the same name.
    /// </summary>
    public int count = 1;

    public MyAssetInfo() { }

    /// <summary>
    /// Entry point for one skill id. It collects the skill row's effects and sound, then follows
    /// its arrow, servant and affix columns, all attributed to skillId. The last three parameters
    /// only locate the referring cell for the missing-row log message.
    /// </summary>
    public static void CheckSkill(string sId, int skillId, MyAssetInfoGroup myGroup, string fromTable, string fromId, string fromC)
    {
        if(string.IsNullOrEmpty(sId)){
            return;
        }
        // An id already present has been walked, or is being walked, further up the stack, so
        // returning here ends both duplicates and cycles such as skill → affix → same skill.
        if(myGroup.skills.Contains(sId)) {
            return;
        }
        // The id is recorded before the lookup, so a missing row is logged only once per group
        // even if many rows point to it.
        myGroup.skills.Add(sId);
        Hashtable skillInfo;
        // The skill table is keyed by int, so the string id is converted with Convert.ToInt32,
        // whereas the arrow, servant and affix tables take the string directly.
        if(GamePara.skillTemplate.TryGetValue(Convert.ToInt32(sId), out skillInfo) == false) {
            Debug.LogError(StringTool.CzfFormat("表[{0}]行[{1}]列[{2}]缺少技能:{3}", fromTable, fromId, fromC, sId));
            return;
        }
        string tableName = "skilltemp";
        // Create returns null for an empty column, and AddEffect/AddSound ignore null, so optional
        // columns need no check here.
        myGroup.AddEffect(Create(skillInfo, "starteffect", tableName, skillId));
        myGroup.AddEffect(Create(skillInfo, "boweffect", tableName, skillId));
        myGroup.AddEffect(Create(skillInfo, "aimeffect", tableName, skillId));
        myGroup.AddSound(Create(skillInfo, "startsound", tableName, skillId));

        string arrowId = skillInfo.GetVal<string>("bow");
        // The skill row's own id becomes the source row for any missing-arrow or missing-servant
        // error, and "bow"/"servant" name the column.
        CheckArrow(arrowId, skillId, myGroup, tableName, skillInfo.GetVal<string>("id"), "bow");
        string servantId = skillInfo.GetVal<string>("servant");
        CheckServant(servantId, skillId, myGroup, tableName, skillInfo.GetVal<string>("id"), "servant");
        CheckAffxids(skillInfo, skillId, myGroup, tableName);
    }
    /// <summary>
    /// Same visited-then-lookup pattern as CheckSkill, for the arrow table; it gathers four effect
    /// columns, three sounds, a model and a trail, then the arrow's own affixes.
    /// </summary>
    public static void CheckArrow(string arrowId, int skillId, MyAssetInfoGroup myGroup, string fromTable, string fromId, string fromC)
    {
        if (string.IsNullOrEmpty(arrowId) ){
            return;
        }
        if (myGroup.arrows.Contains(arrowId)) {
            return;
        }
        myGroup.arrows.Add(arrowId);
        Hashtable arrowInfo;
        if (GamePara.skillArrow.TryGetValue(arrowId, out arrowInfo) == false) {
            Debug.LogError(StringTool.CzfFormat("表[{0}]行[{1}]列[{2}]缺少箭矢:{3}", fromTable, fromId, fromC, arrowId));
            return;
        };
        string tableName = "skillarrow";
        myGroup.AddEffect(Create(arrowInfo, "flyeffect", tableName, skillId));
        myGroup.AddEffect(Create(arrowInfo, "hiteffect", tableName, skillId));
        myGroup.AddEffect(Create(arrowInfo, "destoryeffect", tableName, skillId));
        myGroup.AddEffect(Create(arrowInfo, "hitdestoryeffect", tableName, skillId));
        myGroup.AddSound(Create(arrowInfo, "flysound", tableName, skillId));
        myGroup.AddSound(Create(arrowInfo, "hitsound", tableName, skillId));
        myGroup.AddSound(Create(arrowInfo, "hitothersound", tableName, skillId));
        // The "boxid" column supplies the model name; the model, like every asset here, is
        // recorded under the root skill id.
        myGroup.AddModel(Create(arrowInfo, "boxid", tableName, skillId));
        myGroup.AddTrail(Create(arrowInfo, "trail", tableName, skillId));
        CheckAffxids(arrowInfo, skillId, myGroup, tableName);
    }
    /// <summary>
    /// Same pattern for the servant table: place, loop and destroy effects and sounds, a model from
    /// "boxid", then the servant's affixes.
    /// </summary>
    public static void CheckServant(string servantId, int skillId, MyAssetInfoGroup myGroup, string fromTable, string fromId, string fromC)
    {
        if (string.IsNullOrEmpty(servantId)) {
            return;
        }
        if (myGroup.servants.Contains(servantId)) {
            return;
        }
        myGroup.servants.Add(servantId);
        Hashtable servantInfo;
        if (GamePara.skillServant.TryGetValue(servantId, out servantInfo) == false) {
            Debug.LogError(StringTool.CzfFormat("表[{0}]行[{1}]列[{2}]缺少召唤物:{3}", fromTable, fromId, fromC, servantId));
            return;
        };
        string tableName = "skillservant";
        myGroup.AddEffect(Create(servantInfo, "placeeffect", tableName, skillId));
        myGroup.AddEffect(Create(servantInfo, "loopeffect", tableName, skillId));
        myGroup.AddEffect(Create(servantInfo, "destoryeffect", tableName, skillId));
        myGroup.AddSound(Create(servantInfo, "placesound", tableName, skillId));
        myGroup.AddSound(Create(servantInfo, "loopsound", tableName, skillId));
        myGroup.AddSound(Create(servantInfo, "destorysound", tableName, skillId));
        myGroup.AddModel(Create(servantInfo, "boxid", tableName, skillId));
        CheckAffxids(servantInfo, skillId, myGroup, tableName);
    }
    /// <summary>
    /// Reads the row's "affixid" column as a '|'-separated list of affix ids. Each affix can name
    /// more arrows, servants and skills, which recurse, and models and effects, which are added
    /// directly by name. For example "101|102||101" splits into "101", "102", "" and "101"; the
    /// empty part is skipped and the second "101" is skipped as already visited.
    /// </summary>
    public static void CheckAffxids(Hashtable info, int skillId, MyAssetInfoGroup myGroup, string fromTable)
    {
        string affixId = info.GetVal<string>("affixid");
        if(!string.IsNullOrEmpty(affixId)) {
            string tableName = "skillaffix";
            string[] aidArr = affixId.Split('|');
            foreach (string id in aidArr) {
                if (string.IsNullOrEmpty(id)) {
                    continue;
                }
                if (myGroup.affixs.Contains(id)) {
                    continue;
                }
                myGroup.affixs.Add(id);
                Hashtable affixInfo;
                if (GamePara.skillAffix.TryGetValue(id, out affixInfo) == false) {
                    // The error names the row that held the affix list, found through the row's
                    // own "id" column, rather than the affix.
                    Debug.LogError(StringTool.CzfFormat("表[{0}]行[{1}]列[{2}]缺少效果:{3}", fromTable, info.GetVal<string>("id"), "affixid", id));
                    continue;
                };
                //arrows
                string arrowIds = affixInfo.GetVal<string>("arrows");
                if (!string.IsNullOrEmpty(arrowIds)) {
                    string[] arrowIdArr = arrowIds.Split('|');
                    foreach(string arrowId in arrowIdArr) {
                        // Split can yield empty parts such as from "a||b"; CheckArrow returns
                        // early on those, as CheckServant and CheckSkill do below.
                        CheckArrow(arrowId, skillId, myGroup, tableName, id, "arrows");
                    }
                }
                //servants
                string servantIds = affixInfo.GetVal<string>("servants");
                if (!string.IsNullOrEmpty(servantIds)) {
                    string[] servantIdArr = servantIds.Split('|');
                    foreach (string servantId in servantIdArr) {
                        CheckServant(servantId, skillId, myGroup, tableName, id, "servants");
                    }
                }
                //skills
                string skillIds = affixInfo.GetVal<string>("skills");
                if (!string.IsNullOrEmpty(skillIds)) {
                    string[] skillIdArr = skillIds.Split('|');
                    foreach (string sId in skillIdArr) {
                        // Walks the nested skill as a new source, but every asset it yields stays
                        // attributed to the root skillId passed in, not to sId.
                        CheckSkill(sId, skillId, myGroup, tableName, id, "skills");
                    }
                }
                //models
                string modelIds = affixInfo.GetVal<string>("models");
                if (!string.IsNullOrEmpty(modelIds)) {
                    string[] modelIdArr = modelIds.Split('|');
                    foreach (string modelId in modelIdArr) {
                        // Affix models and effects are asset names themselves, so the string
                        // overload of Create is used, with the affix id as the row and the list
                        // name as the column.
                        myGroup.AddModel(Create(modelId, "models", tableName, id, skillId));
                    }
                }
                //effects
                string effectIds = affixInfo.GetVal<string>("effects");
                if (!string.IsNullOrEmpty(effectIds)) {
                    string[] effectIdArr = effectIds.Split('|');
                    foreach (string effectId in effectIdArr) {
                        myGroup.AddEffect(Create(effectId, "effects", tableName, id, skillId));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Collects a map prefab's assets under skill id 0: its hit and destroy effects and sounds, the
    /// crossbow servant, and the servant of each stage cell that has a BoxCollider2D. The map's
    /// name stands in as the row id in error messages.
    /// </summary>
    public static void CheckMap(LoadMap map, MyAssetInfoGroup myGroup)
    {
        string fromTable = "map_prefab";
        //特效
        myGroup.AddEffect(Create(map.hitEffect, "hitEffect", fromTable, map.name, 0));
        myGroup.AddEffect(Create(map.destroyEffect, "destroyEffect", fromTable, map.name, 0));
        //音效
        myGroup.AddSound(Create(map.hitSound, "hitSound", fromTable, map.name, 0));
        myGroup.AddSound(Create(map.destroySound, "destroySound", fromTable, map.name, 0));
        //弩
        CheckServant(map.crossbow, 0, myGroup, fromTable, map.name, "crossbow");
        //可破坏掉落物
        LoadStageCell[] cells = map.GetComponentsInChildren<LoadStageCell>();
        foreach (var cell in cells) {
            BoxCollider2D col = cell.GetComponent<BoxCollider2D>();
            // Only cells carrying a BoxCollider2D have their servant checked; an empty servantId
            // on such a cell is ignored by CheckServant.
            if (col != null) {
                CheckServant(cell.servantId, 0, myGroup, fromTable, map.name, cell.name);
            }
        }
    }


    /// <summary>
    /// Builds an asset reference from a table row: the value at key is the asset name and the row's
    /// "id" column is the table id. A null or empty name yields null, which the Add methods
    /// discard.
    /// </summary>
    public static MyAssetInfo Create(Hashtable info, string key, string tbName, int sId)
    {
        string n = info.GetVal<string>(key);
        if (string.IsNullOrEmpty(n)) {
            return null;
        }
        string tId = info.GetVal<string>("id");
        return new MyAssetInfo() { name = n, tableName = tbName, tableId = tId, skillId = sId, tableKey = key };
    }

    /// <summary>
    /// Same as the row overload, for callers that already hold the asset name and row id; an empty
    /// name still yields null.
    /// </summary>
    public static MyAssetInfo Create(string n, string key, string tbName, string id, int sId)
    {
        if (string.IsNullOrEmpty(n)) {
            return null;
        }
        return new MyAssetInfo() { name= n, tableName = tbName, tableId = id, skillId = sId, tableKey = key };
    }



    /// <summary>
    /// Same reference wins first; otherwise any MyAssetInfo with an equal name is equal, whatever
    /// its skillId, table or count.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) {
            return true;
        }else if(obj is MyAssetInfo) {
            MyAssetInfo other = (MyAssetInfo)obj;
            if(other.name == this.name) {
                return true;
            }else {
                return false;
            }
        }else {
            return false;
        }
    }
    /// <summary>
    /// Must stay consistent with Equals, so it hashes the name only; Create never builds an
    /// instance with an empty name.
    /// </summary>
    public override int GetHashCode()
    {
        return name.GetHashCode();
    }
    /// <summary>
    /// One line per asset for the group report: the attributed skill id, then the asset name.
    /// </summary>
    public override string ToString()
    {
        return StringTool.CzfFormat("技能:{0} 资源:{1}", skillId, name);
    }
}

/// <summary>
/// Accumulates one walk's results. The string sets are visited marks for table ids, the MyAssetInfo
/// sets hold unique asset names, and the remaining collections are indexes that FormatAsset fills
/// from those sets.
/// </summary>
public class MyAssetInfoGroup { 
    public HashSet<MyAssetInfo> effects = new HashSet<MyAssetInfo>();
    public HashSet<MyAssetInfo> sounds = new HashSet<MyAssetInfo>();
    public HashSet<MyAssetInfo> models = new HashSet<MyAssetInfo>();
    public HashSet<MyAssetInfo> trails = new HashSet<MyAssetInfo>();

    /// <summary>
    /// Ids are added before their lookup succeeds, so these sets also hold ids whose rows were
    /// missing.
    /// </summary>
    public HashSet<string> skills = new HashSet<string>();
    public HashSet<string> arrows = new HashSet<string>();
    public HashSet<string> servants = new HashSet<string>();
    public HashSet<string> affixs = new HashSet<string>();


    /// <summary>
    /// Name-only views filled by FormatAsset; trail names go into effectNames, as no separate trail
    /// name set exists.
    /// </summary>
    public HashSet<string> effectNames = new HashSet<string>();
    public HashSet<string> soundNames = new HashSet<string>();
    public HashSet<string> modelNames = new HashSet<string>();


    /// <summary>
    /// Skill id → assets attributed to it. Because each asset set holds one entry per name, every
    /// name appears under a single skill id: the one from the first reference added.
    /// </summary>
    public Dictionary<int, HashSet<MyAssetInfo>> skillEffects = new Dictionary<int, HashSet<MyAssetInfo>>();
    public Dictionary<int, HashSet<MyAssetInfo>> skillSounds = new Dictionary<int, HashSet<MyAssetInfo>>();
    public Dictionary<int, HashSet<MyAssetInfo>> skillModels = new Dictionary<int, HashSet<MyAssetInfo>>();
    public Dictionary<int, HashSet<MyAssetInfo>> skillTrails = new Dictionary<int, HashSet<MyAssetInfo>>();


    /// <summary>
    /// Asset name → skill ids that use it, built by FormatAsset from the same deduplicated sets.
    /// </summary>
    public Dictionary<string, HashSet<int>> effectUsed = new Dictionary<string, HashSet<int>>();
    public Dictionary<string, HashSet<int>> soundUsed = new Dictionary<string, HashSet<int>>();
    public Dictionary<string, HashSet<int>> modelUsed = new Dictionary<string, HashSet<int>>();
    public Dictionary<string, HashSet<int>> trailUsed = new Dictionary<string, HashSet<int>>();

    /// <summary>
    /// Seeds every new group with a fixed set of servants and battle sounds and effects under skill
    /// 0, with "bg" as their table key. The servants are looked up in GamePara.skillServant here,
    /// so that table must be filled before any group is created; a missing row is logged once per
    /// group.
    /// </summary>
    public MyAssetInfoGroup()
    {
        //神将召喚物
        MyAssetInfo.CheckServant("YP_Rune", 0, this, string.Empty, string.Empty, string.Empty);
        MyAssetInfo.CheckServant("YP_9997", 0, this, string.Empty, string.Empty, string.Empty);
        MyAssetInfo.CheckServant("YP_9998", 0, this, string.Empty, string.Empty, string.Empty);
        MyAssetInfo.CheckServant("YP_9999", 0, this, string.Empty, string.Empty, string.Empty);
        MyAssetInfo.CheckServant("YP_10000", 0, this, string.Empty, string.Empty, string.Empty);
        MyAssetInfo.CheckServant("YP_10001", 0, this, string.Empty, string.Empty, string.Empty);
        MyAssetInfo.CheckServant("YP_10002", 0, this, string.Empty, string.Empty, string.Empty);

        MyAssetInfo.CheckServant("YP_0001", 0, this, string.Empty, string.Empty, string.Empty);
        //战斗音效
        
        AddSound(MyAssetInfo.Create("fight", "bg", string.Empty, string.Empty, 0));
        AddSound(MyAssetInfo.Create("jump", "bg", string.Empty, string.Empty, 0));
        AddSound(MyAssetInfo.Create("bigSkill", "bg", string.Empty, string.Empty, 0));
        AddSound(MyAssetInfo.Create("skill_ready", "bg", string.Empty, string.Empty, 0));
        AddSound(MyAssetInfo.Create("win", "bg", string.Empty, string.Empty, 0));
        AddSound(MyAssetInfo.Create("die8", "bg", string.Empty, string.Empty, 0));
        AddSound(MyAssetInfo.Create("die5", "bg", string.Empty, string.Empty, 0));
        AddSound(MyAssetInfo.Create("lose", "bg", string.Empty, string.Empty, 0));
        //战斗特效
        AddEffect(MyAssetInfo.Create("JLCC_fx", "bg", string.Empty, string.Empty, 0));
        AddEffect(MyAssetInfo.Create("QishiMaozi", "bg", string.Empty, string.Empty, 0));
        AddEffect(MyAssetInfo.Create("UI_PowerDouble", "bg", string.Empty, string.Empty, 0));
        AddEffect(MyAssetInfo.Create("A_Fx", "bg", string.Empty, string.Empty, 0));
        AddEffect(MyAssetInfo.Create("Aiyou", "bg", string.Empty, string.Empty, 0));
        AddEffect(MyAssetInfo.Create("100003_dq02_fx", "bg", string.Empty, string.Empty, 0));
        AddEffect(MyAssetInfo.Create("100003_jg03_fx", "bg", string.Empty, string.Empty, 0));
    }

    /// <summary>
    /// Null means Create found no asset name, so it is skipped; for a name already present,
    /// HashSet.Add keeps the existing entry and its skillId.
    /// </summary>
    public void AddEffect(MyAssetInfo effect)
    {
        if (effect != null) {
            effects.Add(effect);
        }
    }
    public void AddTrail(MyAssetInfo trail)
    {
        if (trail != null) {
            trails.Add(trail);
        }
    }
    public void AddSound(MyAssetInfo sound)
    {
        if (sound != null) {
            sounds.Add(sound);
        }
    }
    public void AddModel(MyAssetInfo model)
    {
        if (model != null) {
            models.Add(model);
        }
    }

    /// <summary>
    /// Rebuilds the name sets and indexes from the current asset sets. Assets added after this call
    /// are not indexed until it runs again, and repeat calls add nothing new because every target
    /// is a set.
    /// </summary>
    public void FormatAsset()
    {
        foreach (var item in effects) {
            effectNames.Add(item.name);
            HashSet<MyAssetInfo> tmpE;
            if (skillEffects.TryGetValue(item.skillId, out tmpE) == false) {
                tmpE = new HashSet<MyAssetInfo>();
                skillEffects[item.skillId] = tmpE;
            }
            tmpE.Add(item);

            HashSet<int> tmpEu;
            if (effectUsed.TryGetValue(item.name, out tmpEu) == false) {
                tmpEu = new HashSet<int>();
                effectUsed[item.name] = tmpEu;
            }
            tmpEu.Add(item.skillId);
        }
        foreach (var item in sounds) {
            soundNames.Add(item.name);
            HashSet<MyAssetInfo> tmpS;
            if (skillSounds.TryGetValue(item.skillId, out tmpS) == false) {
                tmpS = new HashSet<MyAssetInfo>();
                skillSounds[item.skillId] = tmpS;
            }
            tmpS.Add(item);

            HashSet<int> tmpEu;
            if (soundUsed.TryGetValue(item.name, out tmpEu) == false) {
                tmpEu = new HashSet<int>();
                soundUsed[item.name] = tmpEu;
            }
            tmpEu.Add(item.skillId);
        }
        foreach (var item in models) {
            modelNames.Add(item.name);
            HashSet<MyAssetInfo> tmpM;
            if (skillModels.TryGetValue(item.skillId, out tmpM) == false) {
                tmpM = new HashSet<MyAssetInfo>();
                skillModels[item.skillId] = tmpM;
            }
            tmpM.Add(item);

            HashSet<int> tmpEu;
            if (modelUsed.TryGetValue(item.name, out tmpEu) == false) {
                tmpEu = new HashSet<int>();
                modelUsed[item.name] = tmpEu;
            }
            tmpEu.Add(item.skillId);
        }
        foreach (var item in trails) {
            // Trails are counted among effect names, but they keep their own skillTrails and
            // trailUsed indexes.
            effectNames.Add(item.name);
            HashSet<MyAssetInfo> tmpT;
            if (skillTrails.TryGetValue(item.skillId, out tmpT) == false) {
                tmpT = new HashSet<MyAssetInfo>();
                skillTrails[item.skillId] = tmpT;
            }
            tmpT.Add(item);

            HashSet<int> tmpEu;
            if (trailUsed.TryGetValue(item.name, out tmpEu) == false) {
                tmpEu = new HashSet<int>();
                trailUsed[item.name] = tmpEu;
            }
            tmpEu.Add(item.skillId);
        }
    }


    /// <summary>
    /// Unions another group into this one. An asset whose name is not present yet is added as the
    /// same object, so both groups then share it. For a name present in both, this group keeps its
    /// own instance and adds the other's count: "fight" seeded in both with count 1 becomes 2 here.
    /// </summary>
    public void Merge(MyAssetInfoGroup myGroup)
    {
        foreach (var item in myGroup.effects) {
            effects.Add(item);
        }
        foreach (var item in myGroup.models) {
            models.Add(item);
        }
        foreach (var item in myGroup.trails) {
            trails.Add(item);
        }
        foreach (var item in myGroup.sounds) {
            sounds.Add(item);
        }
        // The visited id sets are unioned too, so later Check calls on this group skip ids already
        // walked by either group.
        foreach (var item in myGroup.affixs) {
            affixs.Add(item);
        }
        foreach (var item in myGroup.arrows) {
            arrows.Add(item);
        }
        foreach (var item in myGroup.servants) {
            servants.Add(item);
        }
        foreach (var item in myGroup.skills) {
            skills.Add(item);
        }
        // Runs after the union, so entries taken over from myGroup match themselves by reference
        // and are excluded; only instances this group already had gain the other's counts. Only
        // effects, sounds and trails have their counts summed here.
        foreach (var effect in effects) {
            foreach (var ef in myGroup.effects) {
                // Names are unique within myGroup.effects, so at most one match exists and the
                // break only ends the scan early.
                if(effect.name == ef.name && !ReferenceEquals(effect, ef)) {
                    effect.count += ef.count;
                    break;
                }
            }
        }
        foreach (var sound in sounds) {
            foreach (var sd in myGroup.sounds) {
                if (sound.name == sd.name && !ReferenceEquals(sound, sd)) {
                    sound.count += sd.count;
                    break;
                }
            }
        }
        foreach (var trail in trails) {
            foreach (var tr in myGroup.trails) {
                if (trail.name == tr.name && !ReferenceEquals(trail, tr)) {
                    trail.count += tr.count;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Prints each category under its own header. Entries come out in HashSet enumeration order,
    /// which is not sorted.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("=================特效====================");
        foreach (var item in effects) {
            sb.AppendLine(item.ToString());
        }
        sb.AppendLine("=================声音====================");
        foreach (var item in sounds) {
            sb.AppendLine(item.ToString());
        }
        sb.AppendLine("=================模型====================");
        foreach (var item in models) {
            sb.AppendLine(item.ToString());
        }
        sb.AppendLine("=================拖尾====================");
        foreach (var item in trails) {
            sb.AppendLine(item.ToString());
        }
        return sb.ToString();
    }

}
