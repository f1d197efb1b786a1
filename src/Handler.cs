/// <summary>
/// Callback of a TimerManager timer. ClearTimer matches by delegate equality, so a new Handler of
/// the same method and target stops the timers started with another one.
/// </summary>
public delegate void Handler();
