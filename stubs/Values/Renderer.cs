// Stand-in for the Unity engine: UnityEngine.Renderer, MeshRenderer and LineRenderer; nothing is drawn, they keep their values.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField]
        private Material m_Material;

        /// <summary>
        /// This renderer's own material: the shared one is copied on first use, as in the engine.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material == null || m_Material.owner != this)
                {
                    m_Material = m_Material == null ? new Material() : new Material(m_Material);
                    m_Material.owner = this;
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

        public Vector3 GetPosition(int index) => m_Positions[index];

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }
    }
}
