/*
 * Object pool for prefab instances of a MonoBehaviour type. Instances are created inactive under a
 * hidden pool node and tagged with GeneratedByPool pointing back to their pool. Released instances
 * are kept on a stack. Take reuses the most recently released instance before instantiating, and
 * callers must reparent and activate it themselves. Release puts back only this pool's own
 * instances; others go to their owning pool or are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class PrefabPoolBase : UnityEngine.Object
{
    public abstract void Release(GameObject item);
}

public class PrefabPool<T> : PrefabPoolBase where T : MonoBehaviour
{
    #region Fields
    protected T prefab;

    protected Transform parentTf;

    // 临时存放池里对象的节点
    protected Transform poolTf;

    [SerializeField]
    protected Stack<T> poolStack = new Stack<T>();
    #endregion


    #region Constructor
    public PrefabPool(T prefab, Transform parentTf)
    {
        this.prefab = prefab;

        this.parentTf = parentTf;

        // 初始化池的父节点
        this.poolTf = new GameObject().transform;
        // Because the pool node is inactive, everything parented under it stays inactive in the
        // hierarchy.
        this.poolTf.gameObject.SetActive(false);
        this.poolTf.SetParent(this.parentTf, false);
        this.poolTf.gameObject.name = $"Pool<{typeof(T).Name}>";
    }
    #endregion



    #region Core logic
    protected T Create()
    {
        var ret = Object.Instantiate(this.prefab);
        ret.gameObject.SetActive(false);
        ret.transform.SetParent(this.poolTf, false);
        
        var genByPool = ret.gameObject.AddComponent<GeneratedByPool>();
        genByPool.pool = this;
        genByPool.used = false;

        return ret;
    }

    public T Take()
    {
        var ret = this.poolStack.Count > 0 ? this.poolStack.Pop() : this.Create();
        var genByPool = ret.gameObject.GetComponent<GeneratedByPool>();
        if (genByPool != null)
        {
            genByPool.used = true;
        }
        return ret;
    }


    // 完成回收
    public override void Release(GameObject item)
    {
        // Untyped path used by other pools; an object without a T component cannot be pooled here
        // and is destroyed.
        if (item.GetComponent<T>() is T typed)
        {
            this.Release(typed);
        }
        else
        {
            item.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(item.gameObject);
        }
    }

    public void Release(T item)
    {
        // Unity's bool conversion catches both null and already destroyed objects.
        if (!item)
        {
            return;
        }

        var genByPool = item.GetComponent<GeneratedByPool>();

        // Only instances this pool created go back on its stack.
        if (genByPool != null && genByPool.pool == this)
        {
            genByPool.used = false;

            item.gameObject.SetActive(false);
            item.transform.SetParent(this.poolTf, false);

            this.poolStack.Push(item);
        }
        else if (genByPool != null && genByPool.pool  != null)
        {
            genByPool.pool.Release(item.gameObject);      // 销毁
        }
        else
        {
            item.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(item.gameObject);      // 销毁
        }
    }
    #endregion
}
