/*
 * Builds a 25x25 white mask texture, binds it to the sprite material's _SecTex slot, and paints
 * single texels black as tiles are cleared.
 */
using UnityEngine;

public class MapShaderControl : MonoBehaviour {

    Texture2D dataTex;

    private void Start() {
        dataTex = new Texture2D(25, 25, TextureFormat.RGBAHalf, false);
        // Point filtering keeps each texel a hard-edged cell instead of blending neighbours.
        dataTex.filterMode = FilterMode.Point;
        for (int i = 0; i < 25; i++) {
            for (int j = 0; j < 25; j++) {
                dataTex.SetPixel(i, j, Color.white);
            }
        }
        dataTex.Apply();
        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        sp.material.SetTexture("_SecTex", dataTex);
    }
    
	//为贴图进行赋值
    public void SetColor(int posX, int posY) {
        dataTex.SetPixel(posX, posY, Color.black);
        // Apply uploads the texture on every call, so each cleared tile costs one upload.
        dataTex.Apply();
    }
}
