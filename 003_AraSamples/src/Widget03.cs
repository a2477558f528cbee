/*
 * Result panel that rebuilds defeatCount copies of LoseTipTemp under tipTempPos each time it
 * opens. Its back and continue buttons both only hide it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Widget03 : MonoBehaviour {
    public LoseTipTemp loseTipTemp;
    public Transform tipTempPos;
    public Text currentCoin;
    public Text currentExe;
    public Text NextCoin;
    public Text NextExe;
    public Image topTipImg;
    public Image sliderImg;
    public Button backBtn;
    public Button continueBtn;
    public Text winCountUp;
    public Text winCountDown;
    private List<LoseTipTemp> tipTemps = new List<LoseTipTemp>();
    private int defeatCount = 3;

    public void Open()
    {
        transform.gameObject.SetActive(true);
        Load();
    }

    public void Load()
    {
        // The list is cleared and TrasformTool.ClearChildren is called on the container before
        // rebuilding, so each open builds three new markers.
        tipTemps.Clear();
        TrasformTool.ClearChildren(tipTempPos);
        continueBtn.onClick.RemoveListener(OnClickBtn);
        continueBtn.onClick.AddListener(OnClickBtn);
        for (int i = 0; i < defeatCount; i++)
        {
            LoseTipTemp item = Instantiate(loseTipTemp);
            // Passing false keeps the prefab's local layout instead of its world position.
            item.transform.SetParent(tipTempPos,false);
            tipTemps.Add(item);
        }
        backBtn.onClick.RemoveListener(Close);
        backBtn.onClick.AddListener(Close);
    }

    void OnClickBtn()
    {
        Close();
    }
    public void Close()
    {
        transform.gameObject.SetActive(false);
    }
}
