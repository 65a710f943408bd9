using UnityEngine;

namespace Belbelia
{
    /// <summary>
    /// Applies the graphics setting to each level as it starts.
    /// </summary>
    public class GraphicSettingsManager : MonoBehaviour
    {
        /// <summary>
        /// Renderers with this tag are effects that reduced graphics turn off.
        /// </summary>
        private const string EFFECT_TAG = "GraphicEffect";

        public static GraphicSettingsManager instance;

        [SerializeField] private bool reducedEffects;

        void Awake()
        {
            instance = this;
        }

        public void SetUpLevelGraphics()
        {
            foreach (var renderer in FindObjectsOfType<Renderer>())
            {
                if (renderer.CompareTag(EFFECT_TAG))
                {
                    renderer.enabled = !reducedEffects;
                }
            }
        }
    }
}
