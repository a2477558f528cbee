/*
 * Moves two arrows along with a loading slider's value. OnEnable puts both at their start poses.
 * Update slides them toward their center points, and after changeTypeTime1 swings them toward
 * their base points while rotating. Past changeTypeTime2 nothing is updated, so the arrows hold
 * their last pose.
 */
using UnityEngine;

public class LoadingUIArrow : MonoBehaviour {
    public UnityEngine.UI.Slider slider;
    public RectTransform arrow1;
    public RectTransform arrow2;
    public Transform arrow1StartTrans;
    public Transform arrow2StartTrans;
    public Transform centerTrans1;
    public Transform centerTrans2;
    public Transform arrow1BaseTrans;
    public Transform arrow2BaseTrans;
    public float changeTypeTime1 = 0.6f;
    public float rotateAngle = 100f;
    public float changeTypeTime2 = 0.9f;
    void OnEnable()
    {
        arrow1.transform.position = arrow1StartTrans.position;
        arrow1.transform.localEulerAngles = arrow1StartTrans.localEulerAngles;
        arrow2.transform.position = arrow2StartTrans.position;
        arrow2.transform.localEulerAngles = arrow2StartTrans.localEulerAngles;
    }
	void Update () {
        // With the defaults, values 0 to 0.6 map linearly from the start positions to the center
        // positions, with angles fixed at 180 and 0.
        if (slider.value < changeTypeTime1)
        {
            Vector3 v3 = Vector3.Lerp(arrow1StartTrans.position, centerTrans1.position, slider.value / changeTypeTime1);
            Vector3 v4 = Vector3.Lerp(arrow2StartTrans.position, centerTrans2.position, slider.value / changeTypeTime1);
            arrow1.transform.localEulerAngles = arrow1.transform.localEulerAngles.SetZ(180f);
            arrow2.transform.localEulerAngles = arrow2.transform.localEulerAngles.SetZ(0f);
            arrow1.transform.position = v3;
            arrow2.transform.position = v4;
        }
        else if (slider.value < changeTypeTime2)
        {
            // t runs from 0 to 1 across this phase. With the defaults, value 0.75 gives t = 0.5
            // and an angle of about 0.574 × 100 ≈ 57, so arrow1 sits near Z 123 and arrow2 near
            // -57.
            float value = ((slider.value - changeTypeTime1) / (changeTypeTime2 - changeTypeTime1));
            float rangle = Mathf.Pow( value, 0.8f) * rotateAngle;
            arrow1.transform.localEulerAngles = arrow1.transform.localEulerAngles.SetZ( 180f - rangle);
            arrow2.transform.localEulerAngles = arrow2.transform.localEulerAngles.SetZ( -rangle);

            Vector3 v1 = new Vector3(arrow1BaseTrans.position.x, centerTrans1.position.y, arrow1.position.z);
            Vector3 v2 = new Vector3(0f, (arrow1BaseTrans.position.y - centerTrans1.position.y), 0f);
            Vector3 v3 = new Vector3((centerTrans1.position.x - arrow1BaseTrans.position.x), 0f, 0f);
            // y moves from center to base by t^0.8, while x moves from center to base by 1 - t².
            // At t = 0 this is the center point the first phase ended on, and at t = 1 it is the
            // base point.
            arrow1.transform.position = v1 + v2 * Mathf.Pow(value, 0.8f) + v3 * (1f-Mathf.Pow(value,2));

            Vector3 v5 = new Vector3(arrow2BaseTrans.position.x, centerTrans2.position.y, arrow2.position.z);
            Vector3 v6 = new Vector3(0f,  arrow2BaseTrans.position.y - centerTrans2.position.y, 0f);
            Vector3 v7 = new Vector3(centerTrans2.position.x - arrow2BaseTrans.position.x, 0f, 0f);
            arrow2.transform.position = v5 + v6 * Mathf.Pow(value, 0.8f) + v7 * (1f - Mathf.Pow(value, 2));
        }
    }
}
