/*
 * Plain container for minimap icon settings: sprite, size, rotation, border clamping and the
 * objects the icon stands for.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniMapEntity
{
    public bool showDetails;
    public Sprite icon;
    public Vector3 upAxis;
    public float rotation;
    public Vector2 size;
    public bool rotateWithObject = true;
    public bool clampInBorder;
    public float clampDist;
    public List<GameObject> mapObjects;
}
