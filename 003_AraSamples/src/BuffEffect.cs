/*
 * Sets a buff's texture, emission colour and random tilt, then scrolls its texture offset once per
 * second every frame.
 */
using UnityEngine;

public class BuffEffect : CzfMonoBehaviour
{
    public void MyStart(Texture texture, Color color)
    {
        GetCom<Renderer>().material.SetTexture("_MainTex", texture);
        GetCom<Renderer>().material.SetColor("_EmissionColor", color);

        // Random.Range on ints picks a whole number from -40 to 39, never 40.
        transform.rotation = transform.rotation.SetZ(Random.Range(-40, 40)).SetY(0);
    }

    void Update()
    {
        GetCom<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(Mathf.Lerp(0.21f, 0.02f, Time.time % 1f), -6.96f));
    }
}
