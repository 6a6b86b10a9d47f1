/// <summary>
/// Callback type that takes no arguments and returns nothing, usable as an event signature.
/// </summary>
public delegate void CAEvent();
