/*
 * A countdown that turns true once per period of accumulated time passed to IsReady.
 */
namespace Utils.Timers
{
    public class RareUpdate
    {
        private readonly float m_period;
        private float m_timeLeft;

        public RareUpdate(float period)
        {
            m_period = period;
            // The first true result comes after one full period.
            m_timeLeft = period;
        }

        // A negative time left makes the next IsReady true.
        public void Reset(float timeLeft)
        {
            m_timeLeft = timeLeft;
        }

        public bool IsReady(float dt)
        {
            m_timeLeft -= dt;
            if (m_timeLeft > 0f)
            {
                return false;
            }
            // The timer restarts at the full period and drops any overshoot. With period 1 and
            // steps of 0.3, the time left goes 0.7, 0.4, 0.1, then -0.2, which returns true and
            // resets to 1.
            m_timeLeft = m_period;
            return true;
        }
    }
}
