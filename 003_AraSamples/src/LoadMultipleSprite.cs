/*
 * Cuts this object's sprite into cells of 20 source pixels. A mask texture with one texel per cell
 * is given to the sprite's material. Each cell that holds any opaque pixel gets a hidden quad mesh
 * showing that part of the sprite, stored by its (i, j) index. CreateFragment later shows one
 * cell's quad and clears its mask texel. LoadSprite, which can be run from the context menu, must
 * run before the other methods, because it builds the dictionary and the mask they read.
 */
using UnityEngine;
using System.Collections.Generic;
public class LoadMultipleSprite : MonoBehaviour
{
    /// <summary>
    /// The sprite is drawn at order -2 and the fragment quads at 1, so the fragments appear in
    /// front of it.
    /// </summary>
    private const int order = -2;

    private Material fMaterial;
    private Texture2D dataTexture;
    private Dictionary<IntVector3, Transform> _allSpriteRenderer = new Dictionary<IntVector3, Transform>();

    [ContextMenu(@"LoadSprite2")]
    public void LoadSprite()
    {
        SpriteRenderer sp = this.GetComponent<SpriteRenderer>();
        sp.sortingOrder = order;
        Vector3 size = sp.sprite.bounds.size;
        // Cell size in world units is 20 pixels divided by pixels per unit; e.g. at 100 ppu it is
        // 0.2, and a 1.0 × 0.5 sprite gives numX = 5 and numY = ceil(2.5) = 3.
        float fw = 20 / (float)sp.sprite.pixelsPerUnit;
        float fh = 20 / (float)sp.sprite.pixelsPerUnit;
        int numX = (int)Mathf.Ceil(size.x / fw);
        int numY = (int)Mathf.Ceil(size.y / fh);
        // One point-filtered texel per cell, all set to white to start.
        dataTexture = new Texture2D(numX, numY, TextureFormat.Alpha8, false);
        dataTexture.filterMode = FilterMode.Point;
        for (int i = 0; i < numX; ++i)
        {
            for (int j = 0; j < numY; ++j)
            {
                dataTexture.SetPixel(i, j, Color.white);
            }
        }
        dataTexture.Apply();

        // Renderer.material returns this renderer's own material instance, so only this sprite
        // gets the mask.
        sp.material.SetTexture("_SecTex", dataTexture);
        sp.material.SetInt("_HCount", numX);
        sp.material.SetInt("_VCount", numY);

        Vector3 startPos = Vector3.zero;
        // Cell (i, j) is centred at ((i + 0.5) × fw, (j + 0.5) × fh) in local space.
        startPos = startPos + new Vector3(fw / 2, fh / 2, 0);
        // A single material is shared by every fragment.
        fMaterial = new Material(Shader.Find("Sprites/Default"));
        fMaterial.SetTexture("_MainTex", sp.sprite.texture);

        // Clears the dictionary and child objects so a repeated run starts fresh.
        _allSpriteRenderer.Clear();
        this.transform.ClearChildren();
        for (int i = 0; i < numX; ++i)
        {
            for (int j = 0; j < numY; ++j)
            {
                // The UV rectangle covers a fraction of the whole texture; e.g. with numX = 5,
                // cell i = 2 starts at u = 0.4 and is 0.2 wide.
                Vector2 textureOffset = new Vector2((1.0f * i) / (numX), (1.0f * j) / numY);
                Vector2 textureScale = new Vector2(1.0f / numX, 1.0f / numY);
                // Fully transparent cells get no key, so CheckHasFragment returns false for them.
                if (CheckAlpha0(sp.sprite.texture, textureOffset, textureScale) == true) continue;
                CzfMonoBehaviour cMono = CreateRectangleMesh(fw, fh, textureOffset, textureScale);
                cMono.transform.SetParent(this.transform);
                cMono.transform.localPosition = startPos + new Vector3(fw * i, fh * j, 0);
                cMono.transform.localRotation = Quaternion.identity;
                cMono.transform.localScale = Vector3.one;
                cMono.name = "sp_" + i + "_" + j;
                cMono.GetComponent<Renderer>().material = fMaterial;
                // Fragments start hidden until CreateFragment activates them.
                cMono.gameObject.SetActive(false);
                IntVector3 index = new IntVector3(i, j, 0);
                _allSpriteRenderer[index] = cMono.transform;
            }
        }
    }

    /// <summary>
    /// True when LoadSprite created a fragment for this cell.
    /// </summary>
    public bool CheckHasFragment(int i, int j)
    {
        IntVector3 index = new IntVector3(i, j, 0);
        if (!_allSpriteRenderer.ContainsKey(index))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null for cells without a fragment; otherwise it clears the cell's mask texel,
    /// activates the quad and returns the same transform on every call.
    /// </summary>
    public Transform CreateFragment(int i, int j)
    {
        if (CheckHasFragment(i, j) == false)
        {
            return null;
        }

        this.ClearTexture(i, j);
        IntVector3 index = new IntVector3(i, j, 0);
        Transform tf = _allSpriteRenderer[index];
        tf.gameObject.SetActive(true);
        return tf;
    }

    /// <summary>
    /// Builds a quad centred on its origin from corners top-left, top-right, bottom-left and
    /// bottom-right, with triangles (0, 1, 2) and (1, 3, 2); the UVs map the same corners onto the
    /// cell's rectangle.
    /// </summary>
    private CzfMonoBehaviour CreateRectangleMesh(float width, float height, Vector2 textureOffset, Vector2 textureScale)
    {
        GameObject goMesh = new GameObject();
        CzfMonoBehaviour cMono = goMesh.AddComponent<CzfMonoBehaviour>();
        Mesh mesh = goMesh.AddComponent<MeshFilter>().mesh;
        MeshRenderer mr = goMesh.AddComponent<MeshRenderer>();
        mr.sortingOrder = 1;

        Vector3[] vertices = new Vector3[4];
        vertices[0] = new Vector3(-width / 2.0f, height / 2.0f, 0);
        vertices[1] = new Vector3(width / 2.0f, height / 2.0f, 0);
        vertices[2] = new Vector3(-width / 2.0f, -height / 2.0f, 0);
        vertices[3] = new Vector3(width / 2.0f, -height / 2.0f, 0);

        int[] triangles = new int[6];
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 2;
        triangles[3] = 1;
        triangles[4] = 3;
        triangles[5] = 2;

        Vector2[] uv = new Vector2[4];
        uv[0] = new Vector2(textureOffset.x, textureOffset.y + textureScale.y);
        uv[1] = new Vector2(textureOffset.x + textureScale.x, textureOffset.y + textureScale.y);
        uv[2] = new Vector2(textureOffset.x, textureOffset.y);
        uv[3] = new Vector2(textureOffset.x + textureScale.x, textureOffset.y);

        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uv;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return cMono;
    }

    /// <summary>
    /// Scans texels from the floor of the start to the ceiling of the end, both inclusive, e.g.
    /// width 100, offset 0.4, scale 0.2 gives x = 40..60. It returns false at the first pixel with
    /// alpha above 0.
    /// </summary>
    private bool CheckAlpha0(Texture2D texture, Vector2 textureOffset, Vector2 textureScale)
    {
        int xmin = Mathf.FloorToInt(texture.width * textureOffset.x);
        int xmax = Mathf.CeilToInt(texture.width * (textureOffset.x + textureScale.x));

        int ymin = Mathf.FloorToInt(texture.height * textureOffset.y);
        int ymax = Mathf.CeilToInt(texture.height * (textureOffset.y + textureScale.y));

        for (int x = xmin; x <= xmax; ++x)
        {
            for (int y = ymin; y <= ymax; ++y)

                if (texture.GetPixel(x, y).a > 0)
                {
                    return false;
                }
        }
        return true;
    }

    /// <summary>
    /// Does nothing for cells without a fragment; otherwise it sets the cell's texel to clear and
    /// calls Apply, which uploads the whole mask on every call.
    /// </summary>
    public void ClearTexture(int i, int j)
    {
        if (CheckHasFragment(i, j) == false)
        {
            return;
        }
     

        dataTexture.SetPixel(i, j, Color.clear);
        dataTexture.Apply();
    }
}
