/*
 * Generic singleton base for MonoBehaviours: each Awake stores the component as the static
 * instance of its type and marks it DontDestroyOnLoad, so Inst returns whichever instance awakened
 * most recently.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance = null;

	/// <summary>
	/// Null until some instance has run Awake or CreateInstance has been called.
	/// </summary>
	public static T Inst => GetInstance();


	protected static T GetInstance()
    {
		return SingletonMonoBehaviour<T>.instance;
	}


	protected static void CreateInstance()
    {
		var obj = new GameObject(typeof(T).Name);
		var inst = obj.AddComponent<T>();
        RegisterInst(inst);
	}


    protected static void RegisterInst(T inst)
    {
        if (inst != null)
        {
            SingletonMonoBehaviour<T>.instance = inst;
            DontDestroyOnLoad(inst);
        }
        else
        {
            Destroy(inst.gameObject);
        }
    }


	protected virtual void Awake()
	{
        SingletonMonoBehaviour<T>.RegisterInst(this as T);
	}
}
