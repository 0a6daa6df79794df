// Engine stand-in: UnityEngine.Mesh (plain vertex arrays; nothing is drawn).
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set { vertexArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }
        public Color[] colors { get; set; }
        public Vector3[] normals { get; set; }

        // The engine keeps bounds for culling; nothing here reads them.
        public void RecalculateBounds()
        {
        }

        // Per-vertex normals: the sum of the faces around each vertex, normalized.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertexArray.Length];
            int[] t = triangles ?? new int[0];
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 face = Vector3.Cross(vertexArray[t[i + 1]] - vertexArray[t[i]], vertexArray[t[i + 2]] - vertexArray[t[i]]);
                n[t[i]] += face;
                n[t[i + 1]] += face;
                n[t[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            normals = n;
        }
    }
}
