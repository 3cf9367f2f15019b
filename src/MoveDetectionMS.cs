/*
 * Serializable matching criteria (tag, name and physics material) for two groups of objects: those
 * that may be moved and rotated, and those that may only be moved. It stores the values and
 * performs no matching itself.
 */
using UnityEngine;

[System.Serializable]
public class MoveDetectionMS
{

    [Header("Move and Rotate Objects")]
    [Tooltip("The tag of objects that can be moved and rotated with the mouse.")]
    public string _tagObjects = "Respawn";
    [Tooltip("The name of objects that can be moved and rotated with the mouse.")]
    public string _nameObjects = "Cube";
    [Tooltip("The 'physic material' of objects that can be moved and rotated with the mouse.")]
    public PhysicsMaterial _physicMaterialObjects;
    [Header("Move but not Rotate Objects")]
    [Tooltip("The tag of objects that can be moved with the mouse.")]
    public string tagObjects = "Finish";
    [Tooltip("The name of objects that can be moved with the mouse.")]
    public string nameObjects = "Cube2";
    [Tooltip("The 'physic material' of objects that can be moved with the mouse.")]
    public PhysicsMaterial physicMaterialObjects;
  

}
