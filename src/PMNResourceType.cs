/// <summary>
/// Two enums: a resource's kind, and where it is read from; each starts at 0, its default.
/// </summary>
public enum PMNResourceType
{
    texture = 0,
    music,
    sound,
    text_file,
    misc_file
}

public enum PMNResourcePlace
{
    unity_resource = 0,
    normal_file,
    url
}
