/// <summary>
/// Generic callback that takes two items, whose types T and K may differ, and returns nothing.
/// </summary>
public delegate void CAEvent<T, K>(T item1, K item2);
