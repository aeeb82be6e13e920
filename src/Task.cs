/// <summary>
/// Delegate type for a parameterless callback that returns nothing.
/// </summary>
public delegate void Task();
