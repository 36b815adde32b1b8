using UnityEngine;

namespace TeltaNix.Effect
{
    /// <summary>
    /// Added to a blown-apart piece: fades its renderer's colour to black over fadeTime.
    /// </summary>
    public class MeshRendererFadeBlack : MonoBehaviour
    {
        public float fadeTime = 1f;

        private Renderer meshRenderer;
        private Color startColor;
        private float timer;

        void Start()
        {
            meshRenderer = GetComponent<Renderer>();
            startColor = meshRenderer.material.color;
        }

        void Update()
        {
            if (timer < fadeTime)
            {
                timer += Time.deltaTime;
                meshRenderer.material.color = Color.Lerp(startColor, Color.black, timer / fadeTime);
            }
        }
    }
}
