// Stand-in for an asset-store script: bl_MiniMap draws a minimap around a target; here it only keeps the target.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
}
