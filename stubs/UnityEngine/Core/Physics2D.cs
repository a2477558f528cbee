// Part of the stand-in for Unity's engine (UnityEngine): 2D colliders, layers and Physics2D overlap queries.
// Nothing moves by itself; the queries test the enabled colliders' world shapes (boxes turn and scale with their transforms).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Layer names come from this fixed table rather than the project's layer settings, so a layer
    /// missing here gives -1 from NameToLayer and adds nothing in GetMask, where Unity would find
    /// it.
    /// </summary>
    public struct LayerMask
    {
        // Unity's built-in layers and the project's own.
        private static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "LeftFloor", "RightFloor", "LeftArrow", "RightArrow"
        };

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(s_Names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    /// <summary>
    /// Only the layer mask filters here; Unity's ContactFilter2D can also filter by triggers, depth
    /// and normal angle, which this struct lacks.
    /// </summary>
    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }

        public void ClearLayerMask()
        {
            useLayerMask = false;
        }

        internal bool Accepts(Collider2D c)
        {
            return !useLayerMask || (layerMask.value & (1 << c.gameObject.layer)) != 0;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField]
        private Vector2 m_Offset;

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public Bounds bounds
        {
            get
            {
                Vector2[] pts = WorldPoints(out float radius);
                Vector2 min = pts[0];
                Vector2 max = pts[0];
                foreach (Vector2 p in pts)
                {
                    min = Vector2.Min(min, p);
                    max = Vector2.Max(max, p);
                }
                Vector2 r = new Vector2(radius, radius);
                min -= r;
                max += r;
                Bounds b = new Bounds((Vector3)((min + max) * 0.5f) + new Vector3(0f, 0f, transform.position.z), max - min);
                return b;
            }
        }

        // The shape in world space: a polygon's corners with radius 0, or a circle's centre with its radius.
        internal abstract Vector2[] WorldPoints(out float radius);

        internal bool IsLive
        {
            get { return !m_Destroyed && enabled && m_GameObject.activeInHierarchy; }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Vector2[] WorldPoints(out float radius)
        {
            radius = 0f;
            Vector2 h = m_Size * 0.5f;
            Vector2 o = offset;
            Transform t = transform;
            return new Vector2[]
            {
                t.TransformPoint(new Vector3(o.x - h.x, o.y - h.y, 0f)),
                t.TransformPoint(new Vector3(o.x - h.x, o.y + h.y, 0f)),
                t.TransformPoint(new Vector3(o.x + h.x, o.y + h.y, 0f)),
                t.TransformPoint(new Vector3(o.x + h.x, o.y - h.y, 0f))
            };
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField]
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Vector2[] WorldPoints(out float r)
        {
            Vector3 s = transform.lossyScale;
            r = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2[] { transform.TransformPoint(offset) };
        }
    }

    public static class Physics2D
    {
        private static readonly List<Collider2D> s_Found = new List<Collider2D>();

        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            Vector2[] shape = collider.WorldPoints(out float radius);
            return Query(shape, radius, collider, contactFilter, results);
        }

        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
        {
            return Query(new[] { point }, radius, null, contactFilter, results);
        }

        /// <summary>
        /// Shapes are read from the transforms at the moment of the query, so a move made this
        /// frame counts at once; Unity's queries see collider poses as of the last simulation step
        /// or transform sync unless Physics2D.autoSyncTransforms is on.
        /// </summary>
        private static int Query(Vector2[] shape, float radius, Collider2D self, ContactFilter2D filter, Collider2D[] results)
        {
            s_Found.Clear();
            foreach (GameObject go in Engine.s_GameObjects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_Components)
                {
                    Collider2D other = c as Collider2D;
                    if (other == null || other == self || !other.IsLive || !filter.Accepts(other))
                        continue;
                    Vector2[] os = other.WorldPoints(out float or);
                    if (Overlaps(shape, radius, os, or))
                        s_Found.Add(other);
                }
            }
            int n = Math.Min(s_Found.Count, results.Length);
            for (int i = 0; i < n; i++)
                results[i] = s_Found[i];
            return n;
        }

        private static bool Overlaps(Vector2[] a, float ra, Vector2[] b, float rb)
        {
            if (a.Length == 1 && b.Length == 1)
                return (a[0] - b[0]).sqrMagnitude <= (ra + rb) * (ra + rb);
            if (a.Length == 1)
                return CircleHitsPolygon(a[0], ra, b);
            if (b.Length == 1)
                return CircleHitsPolygon(b[0], rb, a);
            return !Separated(a, b) && !Separated(b, a);
        }

        // True when one of a's edge normals separates the two polygons.
        private static bool Separated(Vector2[] a, Vector2[] b)
        {
            for (int i = 0; i < a.Length; i++)
            {
                Vector2 e = a[(i + 1) % a.Length] - a[i];
                Vector2 axis = new Vector2(-e.y, e.x);
                if (axis.sqrMagnitude < 1E-12f)
                    continue;
                Project(a, axis, out float minA, out float maxA);
                Project(b, axis, out float minB, out float maxB);
                if (maxA < minB || maxB < minA)
                    return true;
            }
            return false;
        }

        private static void Project(Vector2[] pts, Vector2 axis, out float min, out float max)
        {
            min = max = Vector2.Dot(pts[0], axis);
            for (int i = 1; i < pts.Length; i++)
            {
                float d = Vector2.Dot(pts[i], axis);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }

        private static bool CircleHitsPolygon(Vector2 c, float r, Vector2[] poly)
        {
            bool inside = true;
            float sign = 0f;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 p = poly[i];
                Vector2 q = poly[(i + 1) % poly.Length];
                Vector2 e = q - p;
                float cross = e.x * (c.y - p.y) - e.y * (c.x - p.x);
                if (cross != 0f)
                {
                    if (sign == 0f)
                        sign = Math.Sign(cross);
                    else if (Math.Sign(cross) != sign)
                        inside = false;
                }
                float len = e.sqrMagnitude;
                float t = len > 0f ? Mathf.Clamp01(Vector2.Dot(c - p, e) / len) : 0f;
                if ((p + e * t - c).sqrMagnitude <= r * r)
                    return true;
            }
            return inside;
        }
    }
}
