/*
 * Builds and runs configured abilities. Create reads the "abilityid" string from a config
 * Hashtable and maps it through one large switch to a concrete subclass. It then attaches the
 * SkillAffix and lets the new instance read its config through the virtual LoadConfig. The
 * instance exposes virtual Execute overloads and MyStart/MyStop/MyPause/MyRestart hooks for
 * subclasses to override. Because the list form of Execute fans out to the single-target form,
 * overriding only the single-target method covers both. CheckTarget is a shared helper that
 * resolves an event target into the skill object and role it belongs to.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 获得的新技能以AI::其他定义的ID生成不同的AI管理(AbilityBase执行、AbilityAI执行)
/// </summary>
[System.Serializable]
public class AbilityBase
{
    /// <summary>
    /// Config table the ability was loaded from; set by the base LoadConfig, and left null on the
    /// instance Create returns for an unmatched id.
    /// </summary>
    public Hashtable config;
    /// <summary>
    /// SkillAffix handed to Create; it is assigned before LoadConfig runs, so an override can
    /// already read it there.
    /// </summary>
    public SkillAffix sa;
    /// <summary>
    /// Set by the base LoadConfig to the "abilityid" value, so it reads like "XG_1003"; MyPause and
    /// MyRestart put it in their error logs.
    /// </summary>
    public string name;
    /// <summary>
    /// Argument of the most recent single-target Execute; each call overwrites it, so after the
    /// list form it holds the last entry.
    /// </summary>
    public TAEventPara para;

    private static Dictionary<string, int> tn;

    /// <summary>
    /// Public parameterless constructor, used by Create for the ids mapped to the plain base type
    /// and for the fallback.
    /// </summary>
    public AbilityBase()
    {
    }

    /// <summary>
    /// Factory for every ability: the id string picks the type, then sa is stored and
    /// LoadConfig(config) runs on the new instance, in that order. For example, a config with
    /// abilityid "XG_1005" yields an Ability1005 whose name is "XG_1005" once the base LoadConfig
    /// has run. An id matching no case takes the default branch instead.
    /// </summary>
    public static AbilityBase Create(Hashtable config, SkillAffix sa)
    {
        // Declared without a value; every case assigns it and the default returns early, so it is
        // always set when the shared tail is reached.
        AbilityBase ability;
        // The same key is read again by the base LoadConfig to fill name.
        string abilityid = HashtableTool.GetVal<string>(config, "abilityid");
        switch (abilityid)
        {
            // "XG_AI" and "XG_Buff" are the only non-numeric ids; this one maps to AbilityAI.
            case "XG_AI":
                ability = new AbilityAI();
                break;
            // "XG_1001" and "XG_1002" have no subclass of their own and get a plain AbilityBase,
            // which still receives sa and LoadConfig, unlike the default branch.
            case "XG_1001":
                ability = new AbilityBase();
                break;
            case "XG_1002":
                ability = new AbilityBase();
                break;
            case "XG_1003":
                // From XG_1003 on, each numbered id maps to the class AbilityNNNN with the same
                // number; only the type differs between these cases, and the shared tail does the
                // setup.
                ability = new Ability1003();
                break;
            case "XG_1004":
                ability = new Ability1004();
                break;
            case "XG_1005":
                ability = new Ability1005();
                break;
            case "XG_1006":
                ability = new Ability1006();
                break;
            case "XG_1007":
                ability = new Ability1007();
                break;
            case "XG_1008":
                ability = new Ability1008();
                break;
            case "XG_1009":
                ability = new Ability1009();
                break;
            case "XG_1010":
                ability = new Ability1010();
                break;
            case "XG_1011":
                ability = new Ability1011();
                break;
            case "XG_1012":
                ability = new Ability1012();
                break;
            case "XG_1013":
                ability = new Ability1013();
                break;
            case "XG_1014":
                ability = new Ability1014();
                break;
            case "XG_1015":
                ability = new Ability1015();
                break;
            case "XG_1016":
                ability = new Ability1016();
                break;
            case "XG_1017":
                ability = new Ability1017();
                break;
            case "XG_1018":
                ability = new Ability1018();
                break;
            case "XG_1019":
                ability = new Ability1019();
                break;
            case "XG_1020":
                ability = new Ability1020();
                break;
            case "XG_1021":
                ability = new Ability1021();
                break;
            case "XG_1022":
                ability = new Ability1022();
                break;
            case "XG_1023":
                ability = new Ability1023();
                break;
            case "XG_1024":
                ability = new Ability1024();
                break;
            case "XG_1025":
                ability = new Ability1025();
                break;
            case "XG_1026":
                ability = new Ability1026();
                break;
            case "XG_1027":
                ability = new Ability1027();
                break;
            case "XG_1028":
                ability = new Ability1028();
                break;
            case "XG_1029":
                ability = new Ability1029();
                break;
            case "XG_1030":
                ability = new Ability1030();
                break;
            case "XG_1031":
                ability = new Ability1031();
                break;
            case "XG_1032":
                ability = new Ability1032();
                break;
            case "XG_1033":
                ability = new Ability1033();
                break;
            case "XG_1034":
                ability = new Ability1034();
                break;
            case "XG_1035":
                ability = new Ability1035();
                break;
            case "XG_1036":
                ability = new Ability1036();
                break;
            case "XG_1037":
                ability = new Ability1037();
                break;
            case "XG_1038":
                ability = new Ability1038();
                break;
            case "XG_1039":
                ability = new Ability1039();
                break;
            case "XG_1040":
                ability = new Ability1040();
                break;
            case "XG_1041":
                ability = new Ability1041();
                break;
            case "XG_1042":
                ability = new Ability1042();
                break;
            case "XG_1043":
                ability = new Ability1043();
                break;
            case "XG_1044":
                ability = new Ability1044();
                break;
            case "XG_1045":
                ability = new Ability1045();
                break;
            case "XG_1046":
                ability = new Ability1046();
                break;
            case "XG_1047":
                ability = new Ability1047();
                break;
            case "XG_1048":
                ability = new Ability1048();
                break;
            case "XG_1049":
                ability = new Ability1049();
                break;
            case "XG_1050":
                ability = new Ability1050();
                break;
            case "XG_1051":
                ability = new Ability1051();
                break;
            case "XG_1052":
                ability = new Ability1052();
                break;
            case "XG_1053":
                ability = new Ability1053();
                break;
            case "XG_1054":
                ability = new Ability1054();
                break;
            case "XG_1055":
                ability = new Ability1055();
                break;
            case "XG_1056":
                ability = new Ability1056();
                break;
            case "XG_1057":
                ability = new Ability1057();
                break;
            case "XG_1058":
                ability = new Ability1058();
                break;
            case "XG_1059":
                ability = new Ability1059();
                break;
            case "XG_1060":
                ability = new Ability1060();
                break;
            case "XG_1061":
                ability = new Ability1061();
                break;
            case "XG_1062":
                ability = new Ability1062();
                break;
            case "XG_1063":
                ability = new Ability1063();
                break;
            case "XG_1064":
                ability = new Ability1064();
                break;
            case "XG_1065":
                ability = new Ability1065();
                break;
            case "XG_1066":
                ability = new Ability1066();
                break;
            case "XG_1067":
                ability = new Ability1067();
                break;
            case "XG_1068":
                ability = new Ability1068();
                break;
            case "XG_1069":
                ability = new Ability1069();
                break;
            case "XG_1070":
                ability = new Ability1070();
                break;
            case "XG_1071":
                ability = new Ability1071();
                break;
            case "XG_1072":
                ability = new Ability1072();
                break;
            case "XG_1073":
                ability = new Ability1073();
                break;
            case "XG_1074":
                ability = new Ability1074();
                break;
            case "XG_1075":
                ability = new Ability1075();
                break;
            case "XG_1076":
                ability = new Ability1076();
                break;
            case "XG_1077":
                ability = new Ability1077();
                break;
            case "XG_1078":
                ability = new Ability1078();
                break;
            case "XG_1079":
                ability = new Ability1079();
                break;
            case "XG_1080":
                ability = new Ability1080();
                break;
            case "XG_1081":
                ability = new Ability1081();
                break;
            case "XG_1082":
                ability = new Ability1082();
                break;
            case "XG_1083":
                ability = new Ability1083();
                break;
            case "XG_1084":
                ability = new Ability1084();
                break;
            case "XG_1085":
                ability = new Ability1085();
                break;
            case "XG_1086":
                ability = new Ability1086();
                break;
            case "XG_1087":
                ability = new Ability1087();
                break;
            case "XG_1088":
                ability = new Ability1088();
                break;
            case "XG_1089":
                ability = new Ability1089();
                break;
            case "XG_1090":
                ability = new Ability1090();
                break;
            case "XG_1091":
                ability = new Ability1091();
                break;
            case "XG_1092":
                ability = new Ability1092();
                break;
            case "XG_1093":
                ability = new Ability1093();
                break;
            case "XG_1094":
                ability = new Ability1094();
                break;
            case "XG_1095":
                ability = new Ability1095();
                break;
            case "XG_1096":
                ability = new Ability1096();
                break;
            case "XG_1097":
                ability = new Ability1097();
                break;
            case "XG_1098":
                ability = new Ability1098();
                break;
            case "XG_1099":
                ability = new Ability1099();
                break;
            case "XG_1100":
                ability = new Ability1100();
                break;
            case "XG_1101":
                ability = new Ability1101();
                break;
            case "XG_1102":
                ability = new Ability1102();
                break;
            case "XG_1103":
                ability = new Ability1103();
                break;
            case "XG_1104":
                ability = new Ability1104();
                break;
            case "XG_1105":
                ability = new Ability1105();
                break;
            case "XG_1106":
                ability = new Ability1106();
                break;
            case "XG_1107":
                ability = new Ability1107();
                break;
            // The numbered cases skip 1108, 1123 and 1145 to 1149, so those ids fall to the
            // default branch.
            case "XG_1109":
                ability = new Ability1109();
                break;
            case "XG_1110":
                ability = new Ability1110();
                break;
            case "XG_1111":
                ability = new Ability1111();
                break;
            case "XG_1112":
                ability = new Ability1112();
                break;
            case "XG_1113":
                ability = new Ability1113();
                break;
            case "XG_1114":
                ability = new Ability1114();
                break;
            case "XG_1115":
                ability = new Ability1115();
                break;
            case "XG_1116":
                ability = new Ability1116();
                break;
            case "XG_1117":
                ability = new Ability1117();
                break;
            case "XG_1118":
                ability = new Ability1118();
                break;
            case "XG_1119":
                ability = new Ability1119();
                break;
            case "XG_1120":
                ability = new Ability1120();
                break;
            case "XG_1121":
                ability = new Ability1121();
                break;
            case "XG_1122":
                ability = new Ability1122();
                break;
            case "XG_1124":
                ability = new Ability1124();
                break;
            case "XG_1125":
                ability = new Ability1125();
                break;
            case "XG_1126":
                ability = new Ability1126();
                break;
            case "XG_1127":
                ability = new Ability1127();
                break;
            case "XG_1128":
                ability = new Ability1128();
                break;
            case "XG_1129":
                ability = new Ability1129();
                break;
            case "XG_1130":
                ability = new Ability1130();
                break;
            case "XG_1131":
                ability = new Ability1131();
                break;
            case "XG_1132":
                ability = new Ability1132();
                break;
            case "XG_1133":
                ability = new Ability1133();
                break;
            case "XG_1134":
                ability = new Ability1134();
                break;
            case "XG_1135":
                ability = new Ability1135();
                break;
            case "XG_1136":
                ability = new Ability1136();
                break;
            case "XG_1137":
                ability = new Ability1137();
                break;
            case "XG_1138":
                ability = new Ability1138();
                break;
            case "XG_1139":
                ability = new Ability1139();
                break;
            case "XG_1140":
                ability = new Ability1140();
                break;
            case "XG_1141":
                ability = new Ability1141();
                break;
            case "XG_1142":
                ability = new Ability1142();
                break;
            case "XG_1143":
                ability = new Ability1143();
                break;
            case "XG_1144":
                ability = new Ability1144();
                break;
            case "XG_1150":
                ability = new Ability1150();
                break;
            case "XG_1151":
                ability = new Ability1151();
                break;
            case "XG_1152":
                ability = new Ability1152();
                break;
            case "XG_1153":
                ability = new Ability1153();
                break;
            case "XG_1154":
                ability = new Ability1154();
                break;
            case "XG_1155":
                ability = new Ability1155();
                break;
            case "XG_1156":
                ability = new Ability1156();
                break;
            case "XG_1157":
                ability = new Ability1157();
                break;
            case "XG_1158":
                ability = new Ability1158();
                break;
            case "XG_1159":
                ability = new Ability1159();
                break;
            case "XG_1160":
                ability = new Ability1160();
                break;
            case "XG_1161":
                ability = new Ability1161();
                break;
            case "XG_1162":
                ability = new Ability1162();
                break;
            case "XG_1163":
                ability = new Ability1163();
                break;
            case "XG_1164":
                ability = new Ability1164();
                break;
            // "XG_Buff" sits between numbered cases; only the exact string decides the match, not
            // the position in the switch.
            case "XG_Buff":
                ability = new Ability_OverlayBuff();
                break;
            case "XG_1165":
                ability = new Ability1165();
                break;
            case "XG_1166":
                ability = new Ability1166();
                break;
            case "XG_1167":
                ability = new Ability1167();
                break;
            case "XG_1168":
                ability = new Ability1168();
                break;
            case "XG_1169":
                ability = new Ability1169();
                break;
            case "XG_1170":
                ability = new Ability1170();
                break;
            case "XG_1171":
                ability = new Ability1171();
                break;
            case "XG_1172":
                ability = new Ability1172();
                break;
            case "XG_1173":
                ability = new Ability1173();
                break;
            case "XG_1174":
                ability = new Ability1174();
                break;
            case "XG_1175":
                ability = new Ability1175();
                break;
            case "XG_1176":
                ability = new Ability1176();
                break;

            // The fallback never returns null: the instance runs the base behavior, but since
            // LoadConfig is skipped, its config and name stay null and sa is not attached.
            default:
                // The whole config is serialized into the warning, so the unmatched id and its
                // settings appear in the log.
                UnityEngine.Debug.LogWarning("未定义的触发器:" + HashtableTool.ToJson(config));
                return new AbilityBase();
        }

        // sa must be set first because LoadConfig is virtual and a subclass override may use it.
        ability.sa = sa;
        ability.LoadConfig(config);
        return ability;
    }

    ///多个目标同时作用
    public virtual void Execute(List<TAEventPara> paras)
    {
        // Calls the virtual single-target Execute once per entry in list order, so a subclass
        // overriding only that overload handles every target; an empty list does nothing, and a
        // null list throws on Count.
        for (int i = 0; i < paras.Count; i++)
        {
            Execute(paras[i]);
        }
    }

    ///单个目标作用
    public virtual void Execute(TAEventPara para)
    {
        // The base single-target version only records the argument in para; subclasses override it
        // to act on the target.
        this.para = para;
    }

    
    /// <summary>
    /// MyStart and MyStop do nothing here, while MyPause and MyRestart only log an error naming the
    /// ability, so any subclass that is paused or restarted has to override them.
    /// </summary>
    public virtual void MyStart()
    {
    }

    public virtual void MyStop()
    {}

    public virtual void MyPause()
    {
        Debug.LogError("未实现MyPause!!!" + name);
    }

    public virtual void MyRestart()
    {
        Debug.LogError("未实现MyRestart!!!" + name);
    }


    /// <summary>
    /// Keeps the table and copies "abilityid" into name; an override that does not call this leaves
    /// both fields unset.
    /// </summary>
    public virtual void LoadConfig(Hashtable config)
    {
        this.config = config;
        // When this base version runs from Create, name equals the id that Create switched on.
        name = HashtableTool.GetVal<string>(config, "abilityid");
    }

    /// <summary>
    /// Resolves an event target into its SkillCreated and RoleController. A SkillCreated target is
    /// used directly, a RoleController target becomes the role with sc set to null and no search,
    /// and any other component has both looked up the hierarchy. A null target fails both type
    /// tests and throws in the third branch when a method is called on it.
    /// </summary>
    public void CheckTarget(MonoBehaviour target, out SkillCreated sc, out RoleController role)
    {
        if (target is SkillCreated)
        {
            sc = target as SkillCreated;
            // GetComponentInParent checks the object itself and then its ancestors, and yields
            // null if none has the component, so role may be null here.
            role = target.GetComponentInParent<RoleController>();
        }
        else if (target is RoleController)
        {
            role = target as RoleController;
            sc = null;
        }
        else
        {
            // Both searches start at the target's own GameObject, so a component next to the
            // target is found before one on a parent.
            sc = target.GetComponentInParent<SkillCreated>();
            role = target.GetComponentInParent<RoleController>();
        }
    }
}
