using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 技能界面
/// </summary>
public class SkillWidget : ZWidget<SkillWidget>
{
}
