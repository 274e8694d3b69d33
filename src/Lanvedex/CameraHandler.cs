namespace Lanvedex
{
	using UnityEngine;

	public class CameraHandler : MonoBehaviour
	{
		private void Start()
		{
			GetComponent<Camera>().orthographicSize = SingletonMonoBehaviour<CameraController>.Instance.CurrCamera.orthographicSize;
		}
	}
}
