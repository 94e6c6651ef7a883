// Stand-in for the Dialogue System's Lua bridge: a registry of C# functions by name (RegisterFunction/UnregisterFunction), Run of Lua statements through Language.Lua.LuaInterpreter, the Variable table behind DialogueLua, and SymbolExtensions.GetMethodInfo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Language.Lua;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        public struct Result
        {
            public readonly object value;
            public Result(object value) { this.value = value; }

            public bool hasReturnValue => value != null;
            public bool isString => value is string;
            public bool isNumber => value is double || value is float || value is int || value is long;
            public bool isBool => value is bool;
            public string asString => value == null ? "nil" : value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
            public double asDouble => value is bool b ? (b ? 1 : 0) : value is string s ? (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0) : value == null ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
            public float asFloat => (float)asDouble;
            public int asInt => (int)asDouble;
            public bool asBool => value is bool b ? b : value is string s ? string.Equals(s, "true", StringComparison.OrdinalIgnoreCase) : value != null && asDouble != 0;
            public override string ToString() => asString;
        }

        public static readonly Result noResult = new Result(null);

        internal static readonly Dictionary<string, (object target, MethodInfo method)> functions = new Dictionary<string, (object, MethodInfo)>();
        internal static readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public static void RegisterFunction(string functionName, object target, MethodInfo method)
        {
            if (method == null) throw new ArgumentNullException(nameof(method), "Lua.RegisterFunction(" + functionName + "): no method.");
            functions[functionName] = (target, method);
        }

        public static void UnregisterFunction(string functionName) => functions.Remove(functionName);
        public static bool IsFunctionRegistered(string functionName) => functions.ContainsKey(functionName);

        public static Result CallFunction(string functionName, params object[] args) => new Result(Invoke(functionName, args));

        internal static object Invoke(string functionName, object[] args)
        {
            if (!functions.TryGetValue(functionName, out var f)) throw new LuaException("attempt to call a nil value (function '" + functionName + "')");
            var ps = f.method.GetParameters();
            var converted = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                converted[i] = i < args.Length ? ConvertArg(args[i], ps[i].ParameterType) : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
            object result;
            try { result = f.method.Invoke(f.method.IsStatic ? null : f.target, converted); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            return result is float || result is int || result is long ? Convert.ToDouble(result) : result;
        }

        static object ConvertArg(object arg, Type type)
        {
            if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(arg)) return arg;
            if (type == typeof(string)) return new Result(arg).asString;
            if (type == typeof(bool)) return new Result(arg).asBool;
            return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The debug flag is ignored; the Dialogue System's Lua.Run logs the code and its result
        /// when it is true.
        /// </summary>
        public static Result Run(string luaCode, bool debug = false, bool allowExceptions = false)
        {
            try { return new Result(LuaInterpreter.Run(luaCode, new LuaEnvironment(variables, Invoke))); }
            catch (Exception e) when (!allowExceptions)
            {
                UnityEngine.Debug.LogError("Dialogue System: Lua code '" + luaCode + "' threw exception '" + e.Message + "'");
                return noResult;
            }
        }
    }

    public static class DialogueLua
    {
        public static void SetVariable(string variable, object value) =>
            Lua.variables[variable] = value is float || value is int || value is long ? Convert.ToDouble(value) : value;

        public static Lua.Result GetVariable(string variable) => new Lua.Result(Lua.variables.TryGetValue(variable, out var v) ? v : null);
        public static bool DoesVariableExist(string variable) => Lua.variables.ContainsKey(variable);
    }

    public static class SymbolExtensions
    {
        public static MethodInfo GetMethodInfo(Expression<Action> expression) => GetMethodInfo((LambdaExpression)expression);
        public static MethodInfo GetMethodInfo<T>(Expression<Action<T>> expression) => GetMethodInfo((LambdaExpression)expression);

        public static MethodInfo GetMethodInfo(LambdaExpression expression) =>
            expression.Body is MethodCallExpression call ? call.Method : throw new ArgumentException("Invalid expression: not a method call.");
    }
}
