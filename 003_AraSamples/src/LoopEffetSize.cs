/*
 * Grows the object from minSize to maxSize at a steady rate, hides it for coolTime, then repeats.
 * The sprite's alpha follows currentSize / maxSize.
 */
using UnityEngine;
public class LoopEffetSize : MonoBehaviour
{
    public float minSize;
    public float maxSize;
    public float changeTime;
    public float coolTime;
    public SpriteRenderer sprite;

    bool isColling = false;
    float collTimer = 0;
    float currentSize;
    void Update()
    {
        if (!isColling)
        {
            // The step per call is the size range divided by changeTime, scaled by the frame
            // delta; for example, min 0, max 1, changeTime 0.5 and deltaTime 0.02 give 0.04 per
            // call, so about 25 calls per grow.
            float changeVal = ((maxSize - minSize) / changeTime) * Time.deltaTime;
            transform.localScale = Vector3.one * currentSize;
            if (currentSize >= maxSize)
            {
                currentSize = minSize;
                // Setting the scale to zero hides the object for the whole cool-down. Resetting
                // currentSize to minSize makes the next cycle start small.
                transform.localScale = Vector3.zero;
                isColling = true;
            }
            else
            {
                currentSize += changeVal;
            }
        }
        else
        {
            if(collTimer >= coolTime)
            {
                isColling = false;
                collTimer = 0;
            }
            else
            {
                collTimer += Time.deltaTime;
            }
        }
        sprite.color = sprite.color.SetA(currentSize / maxSize);
    }

}
