/*
 * Shows a health bar over the servant on the fight's beforeCanvas. MyStart creates the bar from
 * the hpSlider prefab and starts a fixed-step task. Each tick, the task keeps the bar just above
 * the servant's box collider and copies the HpSlider fill fraction into it. MyDestroy destroys the
 * bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ServantHpSjow : MonoBehaviour
{
    SkillServant servant;
    public GameObject hpSlider;

    public GameObject go;
    Slider hp_Slider;

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= MyStart;
        servant.OnMyStart += MyStart;
        servant.OnMyDestroy -= MyDestroy;
        servant.OnMyDestroy += MyDestroy;
    }

    void MyStart(SkillCreated sc)
    {
        Canvas canvas = FightController.current.beforeCanvas;
        go = Instantiate(hpSlider);
        go.transform.SetParent(canvas.transform, false);
        // The bar starts hidden when this servant's object is inactive.
        go.gameObject.SetActive(this.gameObject.activeSelf);
        MonoBehaviourTool.StartCzfTask(this, MyTask());
    }

    IEnumerator MyTask()
    {
        hp_Slider = go.GetComponent<Slider>();
        HpSlider slider = servant.GetComponent<HpSlider>();
        Canvas canvas = FightController.current.beforeCanvas;
        float vv = hp_Slider.value;
        float time = 0;
        float lossinterval = HashtableTool.GetVal<float>(servant.info, "lossinterval", 0);
        float rate = HashtableTool.GetVal<float>(servant.info, "lossquantity", 0);
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            // The bar sits 0.3 world units above the collider's top edge, at the servant's own x,
            // converted into canvas space.
            go.transform.position = TrasformTool.WorldPostionToCanvas(VectorTool.SetY(transform.position, servant.GetComponent<BoxCollider2D>().bounds.max.y)  + new Vector3(0, 0.3f, 0), canvas);
            // The slider gets a fraction, so 250 of 1000 gives 0.25; a maxValue of 0 would give a
            // non-finite value.
            hp_Slider.value = slider.value / slider.maxValue;
        }
    }

    void MyDestroy(SkillCreated sc, RoleController role)
    {
        Destroy(go);
    }

}
