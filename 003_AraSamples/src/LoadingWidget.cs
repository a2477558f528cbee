/*
 * Loading screen. Open picks a tip, clears SkillAllManager.current and starts
 * LoadingConfig.LoadTask for the static levelName, and Update mirrors the request's progress on
 * the slider.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///加载界面
/// </summary>
public class LoadingWidget : ZWidget<LoadingWidget>
{
    [System.NonSerialized]
    static public string levelName;
    public Slider slider;
    public Text tip;

    MyLoadAsync request;


    override public void Open()
    {
        base.Open();
        Load();
    }

    void Load()
    {
        tip.text = "系统会在每日14点左右根据段位偷偷的发放大量金币哦";
        // The fixed tip is replaced by a random '|'-separated entry from the config's tips value
        // when that value is non-empty.
        if(GamePara.gameConfig!=null)
        {
            string tipString = HashtableTool.GetVal(GamePara.gameConfig, "tips", (string)null);
            if(!string.IsNullOrEmpty(tipString))
            {
                string[] tips = tipString.Split('|');
                tip.text = tips[Random.Range(0,tips.Length)];
            }
        }
        request = new MyLoadAsync();
        SkillAllManager.current.Clear();
        StartCoroutine(LoadingConfig.LoadTask(request, levelName,1f));
    }

    void Update()
    {
        // The request stays null until Open has run.
        if (request != null)
        {
            slider.value = request.progress;
        }
    }
    override public void Close()
    {
        base.Close();
    }
}
