/*
 * Passes a list of hashtable rows straight to the assigned LoopScrollViewV, which does the actual
 * display.
 */
using PrideNor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Btn1Panel : MonoBehaviour
{
    public LoopScrollViewV scrollViewList;
    List<Hashtable> datas = new List<Hashtable>();

    public void Load(List<Hashtable> datas)
    {
        scrollViewList.Load(datas);
    }
}
