using System;
using System.Collections.Generic;

/// <summary>
/// 消息中心: handlers registered by name; Call runs them at once, in registration order.
/// </summary>
public static class MsgCenter
{
    private static readonly Dictionary<string, List<KeyValuePair<object, Action<object>>>> handlers = new Dictionary<string, List<KeyValuePair<object, Action<object>>>>();

    public static void RegisterMsg(object owner, string name, Action<object> handler)
    {
        if (!handlers.TryGetValue(name, out var list))
        {
            list = new List<KeyValuePair<object, Action<object>>>();
            handlers[name] = list;
        }
        // An equal registration is kept once.
        if (list.Exists(p => p.Value.Equals(handler)))
            return;
        list.Add(new KeyValuePair<object, Action<object>>(owner, handler));
    }

    public static void UnRegisterMsg(object owner, string name, Action<object> handler)
    {
        if (handlers.TryGetValue(name, out var list))
        {
            list.RemoveAll(p => p.Value.Equals(handler));
            if (list.Count == 0)
                handlers.Remove(name);
        }
    }

    /// <summary>
    /// No args gives the handlers null, one arg that arg, more the array. A name nobody registered
    /// throws, so callers that may find no receiver catch it.
    /// </summary>
    public static void Call(object sender, string name, params object[] args)
    {
        if (!handlers.TryGetValue(name, out var list))
            throw new KeyNotFoundException("MsgCenter: no handler for " + name);
        object arg = args == null || args.Length == 0 ? null : args.Length == 1 ? args[0] : args;
        foreach (var p in list.ToArray())
            p.Value(arg);
    }
}
