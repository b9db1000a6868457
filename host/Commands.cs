/*
 * Runs typed console lines against the live game by reflection. Run splits a line into words and
 * dispatches on the first; scene, key, tap and method calls then advance the engine loop by one
 * step, while wait runs it for a given time. A target such as Component.member is resolved by
 * Split against the Game and Stubs assemblies, walked by Member, and bound to the first live
 * object through Find. Text arguments become parameter values through Convert, which turns a word
 * typed for a delegate into a printing callback built by Callback.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Turns a typed line into what a tap or the inspector does: `Component.Method args`,
    /// `set Component.field value` (or a static field of a class), `get Component.field`, `tap
    /// ObjectName` (a shown button), `key KeyCode`, `wait seconds`, `scene name` and `quit`. A word
    /// typed for a callback (a delegate) becomes one that prints the word and the values it gets.
    /// </summary>
    public static class Commands
    {
        /// <summary>What only a paid purchase grants: the store calls these from ProcessPurchase.</summary>
        private static readonly string[] PaidOnly = { "VipController.BuyVip", "PopupOfferController.BuySuccessLevelOffer", "DailyBonusOffer.BuySuccessDailyOffer" };

        /// <summary>Runs one line; false after quit.</summary>
        public static bool Run(string line)
        {
            // RemoveEmptyEntries collapses runs of spaces; blank and "#" lines still return true
            // so reading goes on.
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
                        // Invariant culture, so "0.5" parses the same on any machine locale.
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
                        // Object names may hold spaces, so the remaining words are joined back
                        // together.
                        Tap(string.Join(" ", words.Skip(1)));
                        EngineLoop.Step();
                        break;
                    case "set":
                        // The value is rejoined for the same reason; set changes state without
                        // stepping the loop.
                        Set(words[1], string.Join(" ", words.Skip(2)));
                        break;
                    case "get":
                        var (owner, member) = Member(words[1]);
                        Console.WriteLine("=> " + Show(Value(owner, member)));
                        break;
                    default:
                        // Each following word is a separate argument, so an argument to a call
                        // cannot contain a space.
                        Call(words[0], words.Skip(1).ToArray());
                        EngineLoop.Step();
                        break;
                }
            }
            catch (Exception e)
            {
                // Reflection wraps whatever the called method throws in TargetInvocationException,
                // so the inner message is printed instead. A missing word, as in a bare "wait",
                // fails on the index and also lands here.
                Console.WriteLine("! " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
            return true;
        }

        private static void Call(string target, string[] args)
        {
            var (type, member) = Split(target);
            // Checked on the simple type name plus the member, so these three are refused whatever
            // arguments follow.
            if (PaidOnly.Contains(type.Name + "." + member)) throw new ArgumentException(target + " is granted only by a paid purchase: buy through the store");
            // Takes the first public method of that name that the argument count fits. For
            // example, Foo(int a, int b = 2) matches one or two arguments.
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == member && m.GetParameters().Count(p => !p.IsOptional) <= args.Length
                    && m.GetParameters().Length >= args.Length);
            if (method == null) throw new ArgumentException("No method " + target + " taking " + args.Length + " arguments");
            var parameters = method.GetParameters();
            // Trailing parameters with no typed argument receive their declared defaults.
            var values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            var result = method.Invoke(method.IsStatic ? null : Find(type), values);
            // Printed by plain concatenation, not through Show, so a list result prints as its
            // type name.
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
            var (owner, member) = Member(target);
            if (member is FieldInfo field) field.SetValue(owner, Convert(value, field.FieldType));
            else ((PropertyInfo)member).SetValue(owner, Convert(value, ((PropertyInfo)member).PropertyType));
        }

        /// <summary>
        /// The field or property that `Component.member` names (or `Component.member.member`, a
        /// member of its value, such as a label's text), and the object that holds it (null if static).
        /// </summary>
        private static (object, MemberInfo) Member(string target)
        {
            var (type, path) = Split(target);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            object owner = null;
            MemberInfo member = null;
            // Each later segment is looked up on the runtime type of the previous member's value.
            // For Hud.label.text, label is read from the Hud object found in the scene, and text
            // is then resolved on that label.
            foreach (var name in path.Split('.'))
            {
                // A null intermediate value fails at GetType, and Run prints the error.
                if (member != null) type = (owner = Value(owner, member)).GetType();
                member = (MemberInfo)type.GetField(name, flags) ?? type.GetProperty(name, flags) ?? throw new ArgumentException("No field " + target);
                // A live object is sought only while owner is still null, meaning the first
                // segment or one reached through a static member.
                if (owner == null && !((member as FieldInfo)?.IsStatic ?? ((PropertyInfo)member).GetMethod.IsStatic)) owner = Find(type);
            }
            return (owner, member);
        }

        private static object Value(object owner, MemberInfo member) => member is FieldInfo field ? field.GetValue(owner) : ((PropertyInfo)member).GetValue(owner);

        /// <summary>A value as printed; a collection as [a, b].</summary>
        private static string Show(object value) => value is System.Collections.IEnumerable list && !(value is string)
            ? "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]" : System.Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>The component or class that the shortest head of `Component.member...` names, and the rest.</summary>
        private static (Type, string) Split(string target)
        {
            // Both assemblies are loaded and scanned on every call.
            var types = new[] { "Game", "Stubs" }.SelectMany(name => Assembly.Load(name).GetTypes()).ToArray();
            // Prefixes are tried shortest first, so A.B.c tries "A" and then "A.B"; namespaced
            // names match through FullName.
            for (int dot = target.IndexOf('.'); dot > 0; dot = target.IndexOf('.', dot + 1))
            {
                string typeName = target.Substring(0, dot);
                // Among types sharing a name, a Component type with an object present sorts ahead
                // of the others.
                var type = types.Where(t => t.Name == typeName || t.FullName == typeName)
                    .OrderBy(t => typeof(Component).IsAssignableFrom(t) && Resources.FindObjectsOfTypeAll(t).Length > 0 ? 0 : 1)
                    .FirstOrDefault();
                if (type != null) return (type, target.Substring(dot + 1));
            }
            throw new ArgumentException("No component or class in " + target);
        }

        private static object Find(Type type)
        {
            var found = Resources.FindObjectsOfTypeAll(type);
            if (found.Length == 0) throw new ArgumentException("No " + type.Name + " in the scene " + EngineLoop.activeScene);
            // When several objects of the type exist, the first one Resources returns is used.
            return found[0];
        }

        private static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (typeof(Delegate).IsAssignableFrom(type)) return Callback(text, type);
            // An enum accepts either its number or its name, ignoring case.
            if (type.IsEnum) return int.TryParse(text, out var n) ? Enum.ToObject(type, n) : Enum.Parse(type, text, true);
            // A type whose constructor takes one primitive is built from the converted text, so
            // "42" becomes new SecuredInt(42).
            var wrap = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsPrimitive);
            if (wrap != null) return wrap.Invoke(new[] { Convert(text, wrap.GetParameters()[0].ParameterType) });
            // A nullable type converts to its underlying type, and invariant culture keeps decimal
            // points stable.
            return System.Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }

        /// <summary>A delegate of that type that prints the word and the values it receives.</summary>
        private static Delegate Callback(string word, Type type)
        {
            var invoke = type.GetMethod("Invoke");
            // One expression parameter is created for each parameter of the delegate's Invoke,
            // matching its signature.
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            // Each argument is boxed to object, so value types can go into the array.
            var values = Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))));
            var print = Expression.Call(typeof(Commands).GetMethod(nameof(Print), BindingFlags.NonPublic | BindingFlags.Static), Expression.Constant(word), values);
            // The block ends with the default of the return type: void for actions, or 0, false or
            // null for functions.
            return Expression.Lambda(type, Expression.Block(print, Expression.Default(invoke.ReturnType)), parameters).Compile();
        }

        /// <summary>
        /// With no arguments, only the word is printed; otherwise it prints, for example, "done: 3,
        /// [a, b]".
        /// </summary>
        private static void Print(string word, object[] values) => Console.WriteLine(values.Length == 0 ? word : word + ": " + string.Join(", ", values.Select(Show)));
    }
}
