// Stand-in for the Lunar Mobile Console plug-in: not the plug-in, a plain stand-in. Actions are
// kept by name; the host runs one with RunAction.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LunarConsolePlugin
{
    public static class LunarConsole
    {
        private static readonly Dictionary<string, Action> _actions = new(StringComparer.OrdinalIgnoreCase);

        public static void RegisterAction(string name, Action action) => _actions[name] = action;

        /// <summary>Host side: runs the named action (case ignored) as the main loop; false when none is registered.</summary>
        public static bool RunAction(string name)
        {
            if (!_actions.TryGetValue(name, out Action action))
                return false;
            EngineLoop.Run(action);
            return true;
        }
    }
}
