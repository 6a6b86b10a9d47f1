/// <summary>
/// The plugin manager's callbacks: providers raise them, the platform manager and the facade pass
/// them on.
/// </summary>
public delegate void AdAction();

public delegate void AdAction<T>(T value);

public delegate void AdAction<T, K>(T first, K second);

public delegate void AdActionInt(int value);

public delegate void AdActionString(string value);

public delegate void AdActionDoubleString(string first, string second);
