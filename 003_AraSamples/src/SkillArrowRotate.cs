/*
 * Spins its object about the local X axis at speed degrees per second while state is true,
 * reversing direction by team side. Start looks for the SkillArrow in parents, then on itself,
 * then in children.
 */
using UnityEngine;

public class SkillArrowRotate : MonoBehaviour
{
    //接收信号
    public bool state;
    //箭失脚本
    SkillArrow arrow;
    //自转速度
    public float speed = 360;
    private void Start()
    {
        arrow = GetComponentInParent<SkillArrow>();
        if (arrow == null)
        {
            arrow = GetComponent<SkillArrow>();
        }
        if (arrow == null)
        {
            arrow = GetComponentInChildren<SkillArrow>();
        }
    }
    private void Update()
    {
        if (state)
        {
            if (!arrow.GetTeam().left)
            {
                transform.Rotate(Vector3.right * speed * Time.deltaTime);
            }
            else
            {
                transform.Rotate(Vector3.left * speed * Time.deltaTime);
            }
        }

    }
}
