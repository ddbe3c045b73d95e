/*
 * Returns component T on a game object, creating an object named after T's full type name when
 * none is given, optionally reparenting it, and adding T only when missing, so repeated calls on
 * one object reuse one instance.
 */
using UnityEngine;

//简单逻辑类-（代码直接加载）继承mono后
public class MonoServiceCreator
{

    public static T create<T>(GameObject node = null, Transform parent = null) where T : MonoBehaviour
    {

        if (node == null)
        {
            node = new GameObject(typeof(T).FullName);
        }
        if (parent != null)
        {
            node.transform.SetParent(parent);
        }
        if (node.GetComponent<T>() == null)
        {
            return node.AddComponent<T>();
        }
        else
        {
            return node.GetComponent<T>();
        }

    }
}
