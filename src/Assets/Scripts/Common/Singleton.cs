/*
 * Lazily finds or creates the one shared T component.
 */
using UnityEngine;

//单例基类：场景中已有该组件时返回它，否则新建一个以类名命名的GameObject挂上它
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed component as null, so the instance is looked up again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
