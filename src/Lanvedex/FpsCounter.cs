namespace Lanvedex
{
	using UnityEngine;

	public class FpsCounter : MonoBehaviour
	{
		private const float UPDATE_INTERVAL = 0.4f;

		[SerializeField] private GUIStyle guiStyle;

		private double lastInterval;

		private int frames;

		private float timeNow;

		private float fps;

		private void Start()
		{
			lastInterval = Time.realtimeSinceStartup;

			frames = 0;
		}

		private void Update()
		{
			frames++;

			timeNow = Time.realtimeSinceStartup;

			if (timeNow > lastInterval + UPDATE_INTERVAL)
			{
				fps = (float)(frames / (timeNow - lastInterval));

				frames = 0;

				lastInterval = timeNow;
			}
		}

		private void OnGUI()
		{
			GUILayout.Label(fps.ToString("f2"), guiStyle);
		}
	}
}
