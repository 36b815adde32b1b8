// Stand-in for an asset-store script: bl_MiniMapItem is an object's icon on the minimap; here it only removes itself.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    /// <summary>
    /// Removes the icon (this component) at the end of the frame; there is no fade to skip.
    /// </summary>
    public void DestroyItem(bool inmediate)
    {
        Destroy(this);
    }
}
