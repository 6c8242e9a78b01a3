/*
 * At Start, looks up the GraphicSettings entry for the chosen type and, on each assigned renderer,
 * swaps that entry's current material for its current noise material. With _allMaterialSlots set,
 * every matching slot is swapped; otherwise only the first match on each renderer is swapped. A
 * missing entry or a null renderer array logs a warning and leaves everything unchanged.
 */
using UnityEngine;

public class LevelMaterial : MonoBehaviour
{
    [Header("Material Settings"), Space]
    [SerializeField] private GraphicSettings.materialPairType _type = default;
    [SerializeField] private bool _allMaterialSlots = default;

    [Header("Renderers")]
    [SerializeField] private Renderer[] _renderers = default;

    private void Start()
    {
        var system = GraphicSettings.FindMaterial(_type);
        if(system == null)
        {
            Debug.LogWarning($"Couldn't find material {_type}, please select a material type.", transform);
            return;
        }

        // Both lookups use the entry's current indices, so the pair that is swapped follows
        // whatever those indices hold when Start runs.
        var material = system.MaterialPairs[system.CurrentIndex];
        var materialToSwap = system.NoiseMaterialPairs[system.NoiseCurrentIndex];

        if(_renderers == null) { Debug.LogWarning("Please assign some renderers!", transform); return; }

        for (int i = 0; i < _renderers.Length; i++)
        {
            // The edited array takes effect only once it is assigned back to sharedMaterials after
            // the loop.
            var materials = _renderers[i].sharedMaterials;

            if(_allMaterialSlots)
            {
                for(int j = 0; j < materials.Length; j++)
                {
                    if(materials[j] != material) { continue; }

                    materials[j] = materialToSwap;
                }
            }
            else 
            {
                for (int j = 0; j < materials.Length; j++)
                {
                    if(materials[j] != material) { continue; }

                    materials[j] = materialToSwap;
                    break;
                }
            }

            _renderers[i].sharedMaterials = materials;
        }
    }
}
