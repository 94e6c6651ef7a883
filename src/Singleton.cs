using UnityEngine;

/// <summary>
/// Holds one shared instance of T. Instance finds an existing one, or else creates a new GameObject
/// named after the type.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Component
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();

                if (instance == null)
                {
                    // The new object gets T added, so Instance returns a value whenever it is
                    // read.
                    GameObject obj = new GameObject();
                    obj.name = typeof(T).Name;
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        // The first instance to wake is kept. A later duplicate destroys its whole GameObject, not
        // only the component.
        if ((instance == null) || (instance == this))
        {
            instance = this as T;
        }
        else
        {
            Debug.LogError(instance.name + " ON " + gameObject.name + "Found duplicate Singleton " + name);
            Destroy(gameObject);
        }
    }
}
