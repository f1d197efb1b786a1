namespace MT
{
    /// <summary>
    /// The current state of a LiteFSM: its name and the time spent in it.
    /// </summary>
    public class LiteFSMState
    {
        public string Name { get; private set; }
        public float ElapsedTime;

        public LiteFSMState(string name)
        {
            Name = name;
        }
    }
}
