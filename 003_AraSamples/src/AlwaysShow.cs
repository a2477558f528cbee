/*
 * Each frame, turns back on any listed renderer that has been disabled.
 */
using UnityEngine;

public class AlwaysShow : MonoBehaviour
{
    public Renderer[] renderers;

    private void Update()
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            if (!renderers[i].enabled)
            {
                renderers[i].enabled = true;
            }
        }
    }
}
