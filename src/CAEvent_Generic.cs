/// <summary>
/// Generic callback that takes a single item of type T and returns nothing.
/// </summary>
public delegate void CAEvent<T>(T item);
