/// <summary>
/// An entry of TimerManager.timerList; Singleton&lt;T&gt;.Update calls AdvanceTime on each entry every
/// frame, once for every live singleton.
/// </summary>
public interface IAnimatable
{
    void AdvanceTime();
}
