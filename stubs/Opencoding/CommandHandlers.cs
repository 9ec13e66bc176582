// Stand-in for the Opencoding debug console's command handler system: [CommandHandler] static methods, collected by
// RegisterCommandHandlers and run by the host as typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class CommandHandlerAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public CommandHandlerAttribute() { }
        public CommandHandlerAttribute(string name) { Name = name; }
    }

    public static class CommandHandlers
    {
        private static readonly Dictionary<string, MethodInfo> _commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        public static IEnumerable<string> Names => _commands.Keys;

        public static void RegisterCommandHandlers(Type type)
        {
            foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var attr = m.GetCustomAttribute<CommandHandlerAttribute>();
                if (attr != null) _commands[attr.Name ?? m.Name] = m;
            }
        }

        public static void UnregisterCommandHandlers(Type type)
        {
            foreach (var key in _commands.Where(p => p.Value.DeclaringType == type).Select(p => p.Key).ToList()) _commands.Remove(key);
        }

        /// <summary>Runs a registered command with its arguments converted to the parameter types; false when none has that name.</summary>
        public static bool TryRun(string name, string[] args)
        {
            if (!_commands.TryGetValue(name, out var m)) return false;
            var ps = m.GetParameters();
            object[] values = null;
            if (args.Length <= ps.Length && args.Length >= ps.Count(p => !p.HasDefaultValue))
                try { values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException) { }
            if (values == null)
            {
                UnityEngine.Debug.LogError($"{name} takes {ps.Length} argument(s): {string.Join(", ", ps.Select(p => p.ParameterType.Name + " " + p.Name))}");
                return true;
            }
            m.Invoke(null, values);
            return true;
        }

        private static object Convert(string s, Type t) =>
            t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }
}

namespace Opencoding.CommandHandlerForUnity
{
    /// <summary>The console's Unity glue; scripts import this namespace and use nothing from it.</summary>
    internal static class CommandHandlerForUnity
    {
    }
}
