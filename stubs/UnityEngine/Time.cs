// Stands in for UnityEngine.Time. Engine.Step advances it by one frame (1/30 s); time and deltaTime
// follow timeScale, unscaledTime always advances.
namespace UnityEngine
{
	public static class Time
	{
		static float s_timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value; }
		}

		internal static void Advance(float dt)
		{
			unscaledTime += dt;
			deltaTime = dt * s_timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			s_timeScale = 1f;
		}
	}
}
