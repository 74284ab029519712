/*
 * Puts this object's renderer on a chosen sorting layer and sorting order. This happens on Awake
 * and again whenever the values change in the inspector.
 */
using UnityEngine;

namespace Tools.Helpers
{
    public class TextMeshHelper : MonoBehaviour
    {
        [SerializeField] private int layer;
        [SerializeField] private int order;
        
        private Renderer renderer;

        private void Awake()
        {
            renderer = GetComponent<Renderer>();
            Refresh();
        }

        private void Refresh()
        {
            // layer is an index into SortingLayer.layers, not a layer ID, so 0 selects the first
            // layer in the project's list.
            renderer.sortingLayerName = SortingLayer.layers[layer].name;
            renderer.sortingOrder = order;
        }

        private void OnValidate()
        {
            // OnValidate can run in the editor before Awake, so the renderer is fetched here
            // first.
            if (renderer == null)
            {
                Awake();
                return;
            }

            Refresh();
        }
    }
}
