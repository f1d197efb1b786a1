namespace MT
{
    /// <summary>
    /// A state machine of named states. Setting NextState switches to that state on the next
    /// Update; Update counts the time spent in the current state.
    /// </summary>
    public class LiteFSM
    {
        #region 成员属性
        private string mNextState;
        private LiteFSMState mCurrentState;

        public string NextState
        {
            set { mNextState = value; }
        }
        #endregion

        #region 功能函数
        public void Update(float dt)
        {
            if (mNextState != null)
            {
                mCurrentState = new LiteFSMState(mNextState);
                mNextState = null;
            }
            if (mCurrentState != null)
            {
                mCurrentState.ElapsedTime += dt;
            }
        }
        #endregion
    }
}
