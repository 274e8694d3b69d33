using System;
using UnityEngine;

namespace Lanvedex
{
    public class CameraController : SingletonMonoBehaviour<CameraController>
    {
        public const float MAIN_WIDTH = 1080;
        public const float MAIN_HEIGHT = 1920;

        public const float MAIN_ASPECT = 0.562f;

        [SerializeField] private Camera currCamera;

        public Camera CurrCamera => currCamera;

        public bool IsPhone { get; private set; }

        public bool IsSuperWide { get; private set; }

        public float Margin { get; private set; }

        public float ScreenAspect { get; private set; }

        public float ScreenScale { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            ScreenAspect = (float)Math.Round((double)Screen.width / Screen.height, 3);

            if (ScreenAspect > MAIN_ASPECT)//Tablet
            {
                IsPhone = false;
                IsSuperWide = false;

                ScreenScale = Screen.height / MAIN_HEIGHT;
                Margin = 0;

                CurrCamera.orthographicSize = MAIN_HEIGHT / 2;
            }
            else if (ScreenAspect < MAIN_ASPECT)//Phone
            {
                IsPhone = true;
                IsSuperWide = true;

                ScreenScale = Screen.width / MAIN_WIDTH;

                Margin = (Screen.height / ScreenScale - MAIN_HEIGHT) / 2;

                CurrCamera.orthographicSize = (Screen.height / ScreenScale) / 2;
            }
            else
            {
                IsPhone = true;
                IsSuperWide = false;

                ScreenScale = Screen.height / MAIN_HEIGHT;
                Margin = 0;

                CurrCamera.orthographicSize = MAIN_HEIGHT / 2;
            }
        }
    }
}
