// Stand-in for Unity's UnityEngine.Bounds (engine not available here): an axis-aligned box.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 m_Center, m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get { return m_Center; } }
        public Vector3 size { get { return m_Extents * 2f; } }
        public Vector3 extents { get { return m_Extents; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        // Faces count as inside.
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        // Touching boxes intersect.
        public bool Intersects(Bounds other)
        {
            Vector3 lo = min, hi = max, olo = other.min, ohi = other.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }

        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Math.Clamp(point.x, lo.x, hi.x), Math.Clamp(point.y, lo.y, hi.y), Math.Clamp(point.z, lo.z, hi.z));
        }

        public float SqrDistance(Vector3 point) { return (ClosestPoint(point) - point).sqrMagnitude; }

        // distance is along the ray to where it enters the box; it is negative (the entry behind the
        // origin) when the origin is inside, as in Unity. A miss gives false and distance 0.
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            double near = double.NegativeInfinity, far = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                double oi = i == 0 ? o.x : (i == 1 ? o.y : o.z), di = i == 0 ? d.x : (i == 1 ? d.y : d.z);
                double l = i == 0 ? lo.x : (i == 1 ? lo.y : lo.z), h = i == 0 ? hi.x : (i == 1 ? hi.y : hi.z);
                if (Math.Abs(di) < 1e-12)
                {
                    if (oi < l || oi > h) return false;
                    continue;
                }
                double t1 = (l - oi) / di, t2 = (h - oi) / di;
                if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
                if (t1 > near) near = t1;
                if (t2 < far) far = t2;
                if (near > far || far < 0) return false;
            }
            distance = (float)near;
            return true;
        }
    }
}
