// Stand-in for the Unity engine (coroutine yield instructions), written for this project.
namespace UnityEngine
{
	public class YieldInstruction
	{
		// a coroutine that yielded this waits while it is true (checked once a frame)
		internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		float m_left;
		int m_frame;

		public WaitForSecondsRealtime(float time)
		{
			m_left = time;
			m_frame = Time.frameCount;
		}

		internal override bool keepWaiting
		{
			get
			{
				if (m_frame != Time.frameCount)
				{
					m_frame = Time.frameCount;
					m_left -= Time.unscaledDeltaTime;
				}
				return m_left > 1e-5f;
			}
		}
	}
}
