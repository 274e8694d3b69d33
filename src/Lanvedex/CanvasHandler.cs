namespace Lanvedex
{
    using UnityEngine;
    using UnityEngine.UI;

    public class CanvasHandler : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = SingletonMonoBehaviour<CameraController>.Instance.IsSuperWide ? 0 : 1;
        }
    }
}
