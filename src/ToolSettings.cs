using UnityEngine;

/// <summary>
/// Base of the level tools' saved view state.
/// </summary>
public class ToolSettings : ScriptableObject
{
}
