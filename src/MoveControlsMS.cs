/*
 * Serializable bundle of cursor and input settings for moving, throwing and rotating objects with
 * the mouse. It holds values only and reads no input itself. How the values are applied is left to
 * whichever component contains it.
 */
using UnityEngine;

[System.Serializable]
public class MoveControlsMS
{
    [Space (15)]
    [Tooltip("If this variable is checked, the mouse is automatically hidden.")]
    public bool hideTheMouse;
    [Tooltip("Sets whether the cursor is free, locked and invisible or only limited.")]
    public CursorLockMode _cursorLockMode;
    [Tooltip("The key that must be pressed to move the objects.")]
    public KeyCode KeyToMove = KeyCode.F;
    [Tooltip("The key that must be pressed to throwing the objects.")]
    public KeyCode KeyToThrowing = KeyCode.Mouse1;
    [Tooltip("The key that must be pressed to rotate the objects.")]
    public KeyCode keyToRotate = KeyCode.R;
    [Tooltip("Here it is possible to define the axis of the mouse scroll wheel. It is used to move objects closer or further to the player.")]
    public string mouseScroolAxis = "Mouse ScrollWheel";
    [Tooltip("Here it is possible to define the X axis of the mouse. Used to rotate objects horizontally.")]
    public string mouseX = "Mouse X";
    [Tooltip("Here it is possible to define the Y axis of the mouse. Used to rotate objects vertically.")]
    public string mouseY = "Mouse Y";
    [Tooltip("If this variable is true, the code will automatically adjust the player layer to 'IgnoreRaycast'")]
    public bool setLayerInPlayer = true;

  

}
