/*
 * Puts a label with the servant's info name on the fight's beforeCanvas and moves it over this
 * object every frame. The label's active state follows this component's enable state, and the
 * label is destroyed along with this component.
 */
using UnityEngine;
using UnityEngine.UI;
public class ServantName : MonoBehaviour
{
    public GameObject template;
    private GameObject go;

    SkillServant servant;

    bool started;

    void Awake()
    {
        servant = GetComponentInParent<SkillServant>();
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {

        // Guards against creating a second label if the start event fires again.
        if (started)
        {
            return;
        }
        started = true;
        Canvas canvas = FightController.current.beforeCanvas;

        Vector3 position = TrasformTool.WorldPostionToCanvas(transform.position, canvas);

        go = GameObject.Instantiate(template, position, Quaternion.identity, canvas.transform);
        Text text = go.GetComponentInChildren<Text>();

        text.text = HashtableTool.GetVal<string>(servant.info, "name");
    }

    void Update()
    {
        // Skips when no fight is current, since the canvas comes from FightController.current.
        if (go != null && FightController.current != null)
        {
            go.transform.position = TrasformTool.WorldPostionToCanvas(transform.position, FightController.current.beforeCanvas);
        }
    }

    void OnEnable()
    {
        if (go != null)
        {
            go.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (go != null)
        {
            go.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (go != null)
        {
            Destroy(go);
        }
    }

}
