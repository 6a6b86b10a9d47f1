/*
 * Serializable settings for hiding a mesh object and, optionally, its children.
 */
using UnityEngine;

[System.Serializable]
public class MeshHiding
{
    public bool enableMeshHiding = false;
    public GameObject meshObject;
    public float MeshHideDistance = 0.5f;
    public bool hideAllChildMesh = true;
}
