/*
 * Singleton that owns a pool of bubble displays, built in Awake from the serialized prefab,
 * parented under this object and exposed through BubblePool.
 */
using UnityEngine;

public class GameManager2 : SingletonMonoBehaviour<GameManager2>
{
    [SerializeField]
    protected BubbleDisplay bubblePrefab;

    protected PrefabPool<BubbleDisplay> bubblePool;
    public PrefabPool<BubbleDisplay> BubblePool => this.bubblePool;

    protected void InitPrefabPools()
    {
        this.bubblePool = new PrefabPool<BubbleDisplay>(this.bubblePrefab, this.transform);
    }

    protected override void Awake()
    {
        base.Awake();

        this.InitPrefabPools();
    }

    protected void Start()
    {
    }
}
