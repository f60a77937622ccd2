/*
 * Marker recording an instance's owning pool and whether it is taken.
 */
using UnityEngine;

/// <summary>
/// 放在预制体的跟节点上，由池创建,防止和普通克隆的预制体弄混
/// </summary>
public class GeneratedByPool : MonoBehaviour
{
    [HideInInspector]
    public PrefabPoolBase pool;
    public bool used;
}
