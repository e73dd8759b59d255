// Stand-in for NGUI's EventDelegate (Tasharen): a call to a named method of a component, by reflection.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    private readonly MonoBehaviour m_target;
    private readonly string m_methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        m_target = target;
        m_methodName = methodName;
    }

    // Calls the method (public or not, declared on the target's class or a base); false when the
    // target is gone or has no such method.
    public bool Execute()
    {
        if (m_target == null)
        {
            return false;
        }
        for (System.Type type = m_target.GetType(); type != null; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(m_target, null);
                return true;
            }
        }
        return false;
    }

    // By index, so a callback may change the list.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].Execute();
            }
        }
    }
}
