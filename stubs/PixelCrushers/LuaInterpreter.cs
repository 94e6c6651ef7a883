// Stand-in for Language.Lua, the Lua interpreter under the Dialogue System: a small interpreter for the statements conversations use: function calls, Variable["x"] reads and assignments, globals, return, and/or/not, comparisons, .. and arithmetic.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Language.Lua
{
    public class LuaException : Exception { public LuaException(string message) : base(message) { } }

    public class LuaEnvironment
    {
        static readonly Dictionary<string, object> globalTable = new Dictionary<string, object>();
        public readonly Dictionary<string, object> variables, globals;
        public readonly Func<string, object[], object> call;

        public LuaEnvironment(Dictionary<string, object> variables, Func<string, object[], object> call, Dictionary<string, object> globals = null)
        {
            this.variables = variables;
            this.call = call;
            this.globals = globals ?? globalTable;
        }
    }

    // Run returns the value of a return statement or, without one, of the last statement that was an expression (a function call).
    public static class LuaInterpreter
    {
        public static object Run(string code, LuaEnvironment env) => new Parser(Tokenize(code), env).RunChunk();

        enum K { Num, Str, Name, Op, End }
        readonly struct Tok { public readonly K k; public readonly string s; public readonly double n; public Tok(K k, string s, double n = 0) { this.k = k; this.s = s; this.n = n; } }

        static List<Tok> Tokenize(string code)
        {
            var t = new List<Tok>();
            int i = 0;
            while (i < code.Length)
            {
                char c = code[i];
                // A newline always ends a statement, so an expression cannot run on to the next
                // line, unlike Lua, where line breaks do not end statements.
                if (c == '\n' || c == ';') { t.Add(new Tok(K.Op, ";")); i++; }
                else if (char.IsWhiteSpace(c)) i++;
                else if (c == '-' && i + 1 < code.Length && code[i + 1] == '-') { while (i < code.Length && code[i] != '\n') i++; }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < code.Length && char.IsDigit(code[i + 1])))
                {
                    int s = i;
                    while (i < code.Length && (char.IsDigit(code[i]) || code[i] == '.' || code[i] == 'e' || code[i] == 'E' || ((code[i] == '-' || code[i] == '+') && (code[i - 1] == 'e' || code[i - 1] == 'E')))) i++;
                    t.Add(new Tok(K.Num, null, double.Parse(code.Substring(s, i - s), CultureInfo.InvariantCulture)));
                }
                else if (c == '"' || c == '\'')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (i < code.Length && code[i] != c)
                    {
                        if (code[i] == '\\' && i + 1 < code.Length)
                        {
                            i++;
                            // Only \n and \t are translated; any other escaped character is kept
                            // as itself, so "\r" gives the letter r, unlike Lua, where it is a
                            // carriage return.
                            sb.Append(code[i] == 'n' ? '\n' : code[i] == 't' ? '\t' : code[i]);
                        }
                        else sb.Append(code[i]);
                        i++;
                    }
                    if (i >= code.Length) throw new LuaException("unfinished string");
                    i++;
                    t.Add(new Tok(K.Str, sb.ToString()));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int s = i;
                    while (i < code.Length && (char.IsLetterOrDigit(code[i]) || code[i] == '_')) i++;
                    t.Add(new Tok(K.Name, code.Substring(s, i - s)));
                }
                else
                {
                    var two = i + 1 < code.Length ? code.Substring(i, 2) : null;
                    if (two == "==" || two == "~=" || two == "<=" || two == ">=" || two == "..") { t.Add(new Tok(K.Op, two)); i += 2; }
                    else if ("+-*/%<>=()[],.{}".IndexOf(c) >= 0) { t.Add(new Tok(K.Op, c.ToString())); i++; }
                    else throw new LuaException("unexpected symbol '" + c + "'");
                }
            }
            t.Add(new Tok(K.End, null));
            return t;
        }

        class Parser
        {
            readonly List<Tok> t;
            readonly LuaEnvironment env;
            int p;

            public Parser(List<Tok> t, LuaEnvironment env) { this.t = t; this.env = env; }

            Tok Peek => t[p];
            bool IsOp(string s) => Peek.k == K.Op && Peek.s == s;
            bool IsWord(string s) => Peek.k == K.Name && Peek.s == s;
            bool Accept(string s) { if (IsOp(s) || IsWord(s)) { p++; return true; } return false; }
            void Expect(string s) { if (!Accept(s)) throw new LuaException("'" + s + "' expected near '" + (Peek.s ?? Peek.n.ToString(CultureInfo.InvariantCulture)) + "'"); }

            public object RunChunk()
            {
                object last = null;
                while (Peek.k != K.End)
                {
                    if (Accept(";")) continue;
                    if (Accept("return")) return Peek.k == K.End || IsOp(";") ? null : Expr();
                    int start = p;
                    if (Peek.k == K.Name && TryAssignment()) { last = null; continue; }
                    p = start;
                    // Any expression is accepted as a statement, such as 1 + 2; Lua allows only
                    // function calls and assignments there.
                    last = Expr();
                }
                return last;
            }

            bool TryAssignment()
            {
                string name = t[p++].s;
                string key = null;
                if (name == "Variable" && (IsOp("[") || IsOp(".")))
                {
                    if (Accept(".")) key = t[p++].s;
                    else { p++; key = Str(Expr()); Expect("]"); }
                }
                if (!Accept("=")) return false;
                var value = Expr();
                if (key != null) env.variables[key] = value; else env.globals[name] = value;
                return true;
            }

            object Expr() => Or();

            object Or()
            {
                var a = And();
                // Both sides are evaluated before choosing, so in x or f() the function f still
                // runs when x is truthy; Lua skips the right side in that case. The same holds for
                // and.
                while (Accept("or")) { var b = And(); a = Truthy(a) ? a : b; }
                return a;
            }

            object And()
            {
                var a = Cmp();
                while (Accept("and")) { var b = Cmp(); a = Truthy(a) ? b : a; }
                return a;
            }

            object Cmp()
            {
                var a = Concat();
                while (Peek.k == K.Op && (Peek.s == "==" || Peek.s == "~=" || Peek.s == "<" || Peek.s == ">" || Peek.s == "<=" || Peek.s == ">="))
                {
                    var op = t[p++].s;
                    var b = Concat();
                    a = op == "==" ? LuaEquals(a, b) : op == "~=" ? !LuaEquals(a, b) : Compare(a, b, op);
                }
                return a;
            }

            object Concat()
            {
                var a = Add();
                // nil and booleans are joined as "nil", "true" or "false"; Lua raises an error
                // when concatenating either.
                if (Accept("..")) return Str(a) + Str(Concat());
                return a;
            }

            object Add()
            {
                var a = Mul();
                while (IsOp("+") || IsOp("-")) { var op = t[p++].s; var b = Mul(); a = op == "+" ? Num(a) + Num(b) : Num(a) - Num(b); }
                return a;
            }

            object Mul()
            {
                var a = Unary();
                while (IsOp("*") || IsOp("/") || IsOp("%"))
                {
                    var op = t[p++].s;
                    double x = Num(a), y = Num(Unary());
                    a = op == "*" ? x * y : op == "/" ? x / y : x - Math.Floor(x / y) * y;
                }
                return a;
            }

            object Unary()
            {
                if (Accept("not")) return !Truthy(Unary());
                if (Accept("-")) return -Num(Unary());
                return Primary();
            }

            object Primary()
            {
                var tok = t[p++];
                switch (tok.k)
                {
                    case K.Num: return tok.n;
                    case K.Str: return tok.s;
                    case K.Op when tok.s == "(":
                        var v = Expr();
                        Expect(")");
                        return v;
                    case K.Name:
                        if (tok.s == "true") return true;
                        if (tok.s == "false") return false;
                        if (tok.s == "nil") return null;
                        if (tok.s == "Variable" && (IsOp("[") || IsOp(".")))
                        {
                            string key;
                            if (Accept(".")) key = t[p++].s;
                            else { p++; key = Str(Expr()); Expect("]"); }
                            return env.variables.TryGetValue(key, out var val) ? val : null;
                        }
                        if (Accept("("))
                        {
                            var args = new List<object>();
                            if (!IsOp(")")) do args.Add(Expr()); while (Accept(","));
                            Expect(")");
                            return env.call(tok.s, args.ToArray());
                        }
                        return env.globals.TryGetValue(tok.s, out var g) ? g : null;
                }
                throw new LuaException("unexpected symbol near '" + tok.s + "'");
            }

            static bool Truthy(object v) => v != null && !(v is bool b && !b);
            static double Num(object v) => v is double d ? d : v is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var x) ? x : v == null ? throw new LuaException("attempt to perform arithmetic on a nil value") : Convert.ToDouble(v, CultureInfo.InvariantCulture);
            static string Str(object v) => v is double d ? d.ToString(CultureInfo.InvariantCulture) : v is bool b ? (b ? "true" : "false") : v?.ToString() ?? "nil";

            static bool LuaEquals(object a, object b)
            {
                if (a == null || b == null) return a == null && b == null;
                if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
                return a.Equals(b);
            }

            static bool IsNumber(object v) => v is double || v is float || v is int || v is long;

            static bool Compare(object a, object b, string op)
            {
                // A number compared with a string by <, >, <= or >= has the string read as a
                // number; Lua raises an error for such a comparison.
                int c = a is string sa && b is string sb ? string.CompareOrdinal(sa, sb) : Num(a).CompareTo(Num(b));
                return op == "<" ? c < 0 : op == ">" ? c > 0 : op == "<=" ? c <= 0 : c >= 0;
            }
        }
    }
}
