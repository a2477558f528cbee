/*
 * Breaks a sprite into a grid of textured quads that fly off under gravity and then return to a
 * pool. Start pre-creates initCount inactive quad objects under this transform, and only after
 * that sets current. CreateRectangleMesh takes a quad from the pool, or makes one, and rebuilds
 * its mesh. BreakSprite places one quad per grid cell and destroys the sprite. Each quad runs its
 * own flight coroutine before going back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 用来根据顶点画矩形、打碎
/// </summary>
public class MeshManager : MonoBehaviour
{
    //当前实例
    public static MeshManager current;

    //预先创建的数量
    public int initCount = 3000;
    /// <summary>
    /// Inactive quads waiting for reuse; they are taken from the front and added at the back.
    /// </summary>
    List<CzfMonoBehaviour> spPool = new List<CzfMonoBehaviour>();

    void Start()
    {
        for (int i = 0; i < initCount; i++)
        {
            CzfMonoBehaviour rect = Create();
            DestorySp(rect);
        }
        current = this;
    }

    private CzfMonoBehaviour Create()
    {
        GameObject go = new GameObject("RectangleMesh");
        var res = go.AddComponent<CzfMonoBehaviour>();
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        go.transform.SetParent(transform);
        return res;
    }

    /// <summary>
    /// 创建矩形网格
    /// </summary>
    public CzfMonoBehaviour CreateRectangleMesh(float width, float height, Vector2 textureOffset, Vector2 textureScale)
    {
        CzfMonoBehaviour data;
        if (spPool.Count > 0)
        {
            data = spPool[0];
            spPool.RemoveAt(0);
        }
        else
        {
            data = Create();
        }
        Mesh mesh = data.GetComponent<MeshFilter>().mesh;

        Vector3[] vertices = new Vector3[4];
        // The quad is centred on the object's origin: 0 is top-left, 1 top-right, 2 bottom-left
        // and 3 bottom-right. Triangles 0-1-2 and 1-3-2 are wound clockwise as seen from the -Z
        // side.
        vertices[0] = new Vector3(-width / 2, height / 2);
        vertices[1] = new Vector3(width / 2, height / 2);
        vertices[2] = new Vector3(-width / 2, -height / 2);
        vertices[3] = new Vector3(width / 2, -height / 2);

        int[] triangles = new int[]{
            0,1,2,
            1,3,2
        };
        Vector2[] uv = new Vector2[4];
        // The UVs map the same corners onto the rectangle from textureOffset to textureOffset +
        // textureScale. For example, offset (0.5, 0) with scale (0.5, 0.5) shows the bottom-right
        // quarter of the texture.
        uv[0] = new Vector2(textureOffset.x, textureOffset.y + textureScale.y);
        uv[1] = new Vector2(textureOffset.x + textureScale.x, textureOffset.y + textureScale.y);
        uv[2] = new Vector2(textureOffset.x, textureOffset.y);
        uv[3] = new Vector2(textureOffset.x + textureScale.x, textureOffset.y);

        // Clear runs first so the new vertex array can't clash with the previous triangle indices.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uv;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        data.gameObject.SetActive(true);
        return data;
    }

    /// <summary>
    /// 将贴图打碎
    /// </summary>
    public void BreakSprite(SpriteRenderer sr, int wCount, int hCount, float gravity)
    {
        StartCoroutine(BreakSpriteTask(sr, wCount, hCount, gravity));
    }

    IEnumerator BreakSpriteTask(SpriteRenderer sr, int wCount, int hCount, float gravity)
    {
        var size = sr.sprite.bounds.size;
        float w = size.x / wCount;
        float h = size.y / hCount;
        var startPos = sr.transform.position;
        // Moves startPos from the sprite's position to its top-left corner, then half a cell right
        // and down, to the centre of cell (0,0); this assumes the pivot is centred. Example: a 2x2
        // sprite cut 4 by 2 gives 0.5 by 1 cells, and (0,0) becomes (-1,1) and then (-0.75,0.5).
        startPos = startPos.SetX(startPos.x - size.x / 2).SetY(startPos.y + size.y / 2);
        startPos = startPos.SetX(startPos.x + w / 2).SetY(startPos.y - h / 2);
        var myMat = sr.material;
        myMat.SetTexture("_MainTex", sr.sprite.texture);
        for (int i = 0; i < wCount; i++)
        {
            for (int j = 0; j < hCount; j++)
            {
                // i counts columns from the left and j counts rows from the top, but v runs
                // upward, hence 1 - (j+1)/hCount. With hCount 2, row 0 gets v from 0.5 to 1, the
                // top half.
                var textOffset = new Vector2(1f * i / wCount, 1 - 1f * (j + 1) / hCount);
                var textScale = new Vector2(1f / wCount, 1f / hCount);
                var sp = CreateRectangleMesh(w, h, textOffset, textScale);
                sp.transform.position = startPos + new Vector3(w * i, -h * j);
                sp.gameObject.name = "sp_" + i + "_" + j;
                sp.GetComponent<Renderer>().material = myMat;
                // The flight coroutine runs on the piece itself, not on this manager.
                sp.StartCoroutine(ShowTanFly(sp, gravity));
            }
        }
        // The whole grid is built in one frame, and the original sprite object is destroyed right
        // after.
        Destroy(sr.gameObject);
        yield break;
    }

    IEnumerator ShowTanFly(CzfMonoBehaviour sp, float gravity)
    {
        var trans = sp.transform;
        // Spin speed ranges from 100 to 220. Launch velocity has x from -50 to 50 and y from 25 to
        // 50, always upward.
        var rSpeedZ = 200 * Random.Range(0.5f, 1.1f);
        float time = 5;
        var speed = new Vector3(Random.Range(-1f, 1f), Random.Range(0.5f, 1f)) * 50;
        // Flight lasts 5 seconds of frame time, after which the piece is deactivated and pooled.
        while (time > 0)
        {
            yield return new WaitForEndOfFrame();
            time -= Time.deltaTime;
            if (trans != null && trans.gameObject != null)
            {
                // Spin is multiplied by CzfFixedUpdateManager.deltaTime, which is 0.04 by default,
                // so at that value a piece turns 4 to 8.8 degrees every frame whatever the frame
                // rate.
                trans.Rotate(0f, 0f, rSpeedZ * CzfFixedUpdateManager.deltaTime);
                // Gravity is scaled by 10: a gravity of 1 lowers the vertical speed by 10 units
                // per second, every second. Translate moves along the piece's own rotating axes,
                // so the path curls as the piece spins.
                speed += Vector3.down * gravity * Time.deltaTime * 10;
                trans.Translate(speed * Time.deltaTime);
            }
            else
            {
                // A piece destroyed during flight ends its coroutine without going back to the
                // pool.
                yield break;
            }
        }
        DestorySp(sp);
    }

    void DestorySp(CzfMonoBehaviour sp)
    {
        // A deactivated piece stays hidden until CreateRectangleMesh activates it again.
        sp.gameObject.SetActive(false);
        spPool.Add(sp);
    }
}
