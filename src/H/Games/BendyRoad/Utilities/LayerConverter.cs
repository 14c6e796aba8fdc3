/*
 * Maps each LayerType value to the Unity layer with the same name, building the table on first
 * use, and turns a layer id into a single-bit mask.
 */
using H.Games.BendyRoad.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.BendyRoad.Utilities
{
    public static class LayerConverter
    {
        private static Dictionary<LayerType, int> layerIds;
        
        private static void InitializeLayerIds()
        {
            layerIds = new Dictionary<LayerType, int>();
            foreach (var value in Enum.GetValues(typeof(LayerType)))
            {
                // Enum value names must match the layer names in the project settings exactly,
                // because the lookup is by name.
                layerIds.Add((LayerType)value, LayerMask.NameToLayer(value.ToString()));
            }
        }
        
        public static int GetLayerId(LayerType type)
        {
            if (layerIds == null)
                InitializeLayerIds();

            return layerIds[type];
        }

        public static int GetLayerMask(LayerType type)
        {
            // For example, layer 8 gives 1 << 8 = 256.
            return 1 << GetLayerId(type);
        }
    }
}
