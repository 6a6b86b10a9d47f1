/*
 * A switch-button command that holds a camera type and a relative camera position.
 */
using UnityEngine;

public class CameraPositionCommand : SwitchButtonCommand
{
    public CameraType       cameraType;
    public RelativePosition cameraPosition;
}
