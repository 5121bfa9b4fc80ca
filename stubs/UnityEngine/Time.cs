// Stands in for UnityEngine.Time: the clock that Engine.Step advances (realtime too, so tests run the same every time).
namespace UnityEngine
{
	public partial class Time
	{
		static float m_DeltaTime, m_SmoothDeltaTime;
		internal static bool inFixedStep;

		/// <summary>
		/// Read during a fixed step, this still gives the frame's time, while Unity's Time.time
		/// returns fixedTime inside FixedUpdate.
		/// </summary>
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static float fixedTime { get; set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : m_DeltaTime; } }
		public static float smoothDeltaTime { get { return m_SmoothDeltaTime; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			m_DeltaTime = dt * timeScale;
			m_SmoothDeltaTime = frameCount == 1 ? m_DeltaTime : m_SmoothDeltaTime + (m_DeltaTime - m_SmoothDeltaTime) * 0.2f;
			time += m_DeltaTime;
		}

		internal static void Reset()
		{
			time = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = m_DeltaTime = m_SmoothDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixedStep = false;
		}
	}
}
