namespace Lanvedex
{
    using UnityEngine;

    public class IntensityRGBHelper : MonoBehaviour
    {
        [SerializeField] private Material material;

        [Space]
        [SerializeField] private float r;
        [SerializeField] private float g;
        [SerializeField] private float b;
        [SerializeField] private float intensity;

        private int rID = Shader.PropertyToID("_R");
        private int gID = Shader.PropertyToID("_G");
        private int bID = Shader.PropertyToID("_B");
        private int intensityID = Shader.PropertyToID("_Intensity");

        private void Update()
        {
            material.SetFloat(rID, r);
            material.SetFloat(gID, g);
            material.SetFloat(bID, b);
            material.SetFloat(intensityID, intensity);
        }

        public void Set(float r, float g, float b, float intensity)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.intensity = intensity;

            material.SetFloat(rID, r);
            material.SetFloat(gID, g);
            material.SetFloat(bID, b);
            material.SetFloat(intensityID, intensity);
        }
    }
}
