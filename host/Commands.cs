using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Turns a typed line into what a tap or the inspector does: `Component.Method args`,
    /// `set Component.field value` (or a static field of a class), `tap ObjectName` (a shown
    /// button), `key KeyCode`, `wait seconds`, `scene name` and `quit`.
    /// </summary>
    public static class Commands
    {
        /// <summary>Runs one line; false after quit.</summary>
        public static bool Run(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            try
            {
                switch (words[0])
                {
                    case "quit":
                        EngineLoop.Quit();
                        return false;
                    case "wait":
                        EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "scene":
                        EngineLoop.LoadScene(words[1]);
                        EngineLoop.Step();
                        break;
                    case "key":
                        Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                        EngineLoop.Step();
                        break;
                    case "tap":
                        Tap(string.Join(" ", words.Skip(1)));
                        EngineLoop.Step();
                        break;
                    case "set":
                        Set(words[1], string.Join(" ", words.Skip(2)));
                        break;
                    default:
                        Call(words[0], words.Skip(1).ToArray());
                        EngineLoop.Step();
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
            return true;
        }

        private static void Call(string target, string[] args)
        {
            var (type, member) = Split(target);
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == member && m.GetParameters().Count(p => !p.IsOptional) <= args.Length
                    && m.GetParameters().Length >= args.Length);
            if (method == null) throw new ArgumentException("No method " + target + " taking " + args.Length + " arguments");
            var parameters = method.GetParameters();
            var values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            var result = method.Invoke(method.IsStatic ? null : Find(type), values);
            if (method.ReturnType != typeof(void)) Console.WriteLine("=> " + result);
        }

        /// <summary>Taps the button on the shown object of that name, as the player does.</summary>
        private static void Tap(string name)
        {
            var button = GameObject.Find(name)?.GetComponent<UnityEngine.UI.Button>();
            if (button == null) throw new ArgumentException("No shown button " + name);
            button.onClick.Invoke();
        }

        private static void Set(string target, string value)
        {
            var (type, member) = Split(target);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var field = type.GetField(member, flags);
            var property = field == null ? type.GetProperty(member, flags) : null;
            if (field == null && property == null) throw new ArgumentException("No field " + target);
            bool isStatic = field?.IsStatic ?? property.GetMethod.IsStatic;
            var owner = isStatic ? null : Find(type);
            var converted = Convert(value, field?.FieldType ?? property.PropertyType);
            if (field != null) field.SetValue(owner, converted);
            else property.SetValue(owner, converted);
        }

        private static (Type, string) Split(string target)
        {
            int dot = target.LastIndexOf('.');
            if (dot < 0) throw new ArgumentException("Expected Component.member: " + target);
            string typeName = target.Substring(0, dot);
            var type = new[] { "Game", "Stubs" }.Select(name => Assembly.Load(name))
                .SelectMany(a => a.GetTypes())
                .Where(t => t.Name == typeName || t.FullName == typeName)
                .OrderBy(t => typeof(Component).IsAssignableFrom(t) && Resources.FindObjectsOfTypeAll(t).Length > 0 ? 0 : 1)
                .FirstOrDefault();
            if (type == null) throw new ArgumentException("No component or class " + typeName);
            return (type, target.Substring(dot + 1));
        }

        private static object Find(Type type)
        {
            var found = Resources.FindObjectsOfTypeAll(type);
            if (found.Length == 0) throw new ArgumentException("No " + type.Name + " in the scene " + EngineLoop.activeScene);
            return found[0];
        }

        private static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return int.TryParse(text, out var n) ? Enum.ToObject(type, n) : Enum.Parse(type, text, true);
            var wrap = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsPrimitive);
            if (wrap != null) return wrap.Invoke(new[] { Convert(text, wrap.GetParameters()[0].ParameterType) });
            return System.Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}
