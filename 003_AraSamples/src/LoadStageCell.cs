/*
 * Sets its SpriteRenderer's sorting order from the stage layer passed to MyStart: orderLayer alone
 * if staticOrder, otherwise orderLayer plus that layer, e.g. 1 + -100 = -99.
 */
using UnityEngine;
using WelviTor;

public class LoadStageCell : MonoBehaviour
{
    public string servantId = "YP_Stage100";
    [UnityEngine.HideInInspector]
    public SpriteRenderer sr;
    public int orderLayer = 1;
    public bool staticOrder;
    public void MyStart(int orderLayer)
    {
        sr = GetComponent<SpriteRenderer>();
        if (sr == null)
            return;
        if (staticOrder)
        {
            sr.sortingOrder = this.orderLayer;
        }
        else
        {
            sr.sortingOrder = this.orderLayer + orderLayer;
        }
    }
}
