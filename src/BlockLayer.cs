using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layers that take every tap while they are up; Remove takes the top one down.
/// </summary>
public class BlockLayer
{
    private static readonly List<GameObject> s_Layers = new List<GameObject>();

    public static void Show(string name)
    {
        s_Layers.Add(Object.Instantiate(Resources.Load<GameObject>(name)));
    }

    public static void Remove(float delay = 0)
    {
        // Layers of a scene that was left are already gone.
        s_Layers.RemoveAll(layer => !layer);
        if (s_Layers.Count > 0)
        {
            Object.Destroy(s_Layers[s_Layers.Count - 1], delay);
            s_Layers.RemoveAt(s_Layers.Count - 1);
        }
    }
}
