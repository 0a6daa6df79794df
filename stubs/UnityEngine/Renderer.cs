// Engine stand-in: UnityEngine.Renderer (enabled flag, materials and sorting order; nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[1];
        [SerializeField] private int m_SortingOrder;

        // Whether m_Materials already holds this renderer's own copies.
        private bool m_Instanced;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetFirst(value); m_Instanced = false; }
        }

        // This renderer's own copy of its first material, made on first access (a new blank one if it had none).
        public Material material
        {
            get { return materials[0]; }
            set { SetFirst(value); }
        }

        // This renderer's own copies of its materials, made on first access.
        public Material[] materials
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                if (!m_Instanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                    {
                        Material m = m_Materials[i];
                        m_Materials[i] = m == null ? new Material() : new Material(m) { name = m.name + " (Instance)" };
                    }
                    m_Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
        }

        private void SetFirst(Material m)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
            }
            m_Materials[0] = m;
        }
    }
}
