using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layers that take every tap while they are up; Remove takes the top one down.
/// </summary>
public class BlockLayer
{
    private static readonly List<GameObject> m_Layers = new List<GameObject>();

    public static void Show(string name)
    {
        m_Layers.Add(Object.Instantiate(Resources.Load<GameObject>(name)));
    }

    public static void Remove(float delay = 0)
    {
        // Layers of a scene that was left are already gone.
        m_Layers.RemoveAll(layer => !layer);
        if (m_Layers.Count > 0)
        {
            Object.Destroy(m_Layers[m_Layers.Count - 1], delay);
            m_Layers.RemoveAt(m_Layers.Count - 1);
        }
    }
}
