// The attribute conditions of the GIS server stand-in's queries, in the SQL form the clients send
// (e.g. 用水性质='居民' and 水量>=10, 编号 like 'V%', 编号 in ('V1','V2'), 地址 is null): comparisons,
// LIKE, IN, IS [NOT] NULL, AND, OR, NOT and parentheses, on field names (bare or in [ ]) and
// quoted text or numbers. Values compare as numbers when both sides are numbers, else as text.
using System.Text;
using System.Text.RegularExpressions;

namespace GisServerStandIn;

sealed class Condition
{
    readonly List<string> tokens = new List<string>();
    readonly bool always;
    int at;
    Func<string, string> value;

    public Condition(string text)
    {
        always = string.IsNullOrWhiteSpace(text);
        if (!always) Tokenize(text);
    }

    public static GisError Unknown(string field)
    {
        return new GisError("ErrCondition", "查询条件中的字段不存在：" + field);
    }

    /// <summary>Whether the row (a field's value by its name) meets the condition.</summary>
    public bool Matches(Func<string, string> fieldValue)
    {
        if (always) return true;
        value = fieldValue;
        at = 0;
        bool result = Or();
        if (at < tokens.Count) throw Bad();
        return result;
    }

    GisError Bad()
    {
        return new GisError("ErrCondition", "查询条件无效：" + string.Join(" ", tokens));
    }

    void Tokenize(string text)
    {
        int i = 0;
        while (i < text.Length)
        {
            char c = text[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            int start = i;
            if (c == '\'')
            {
                var sb = new StringBuilder("'");
                for (i++; ; i++)
                {
                    if (i >= text.Length) throw new GisError("ErrCondition", "查询条件中的引号不成对：" + text);
                    if (text[i] == '\'' && i + 1 < text.Length && text[i + 1] == '\'') { sb.Append('\''); i++; }
                    else if (text[i] == '\'') { i++; break; }
                    else sb.Append(text[i]);
                }
                tokens.Add(sb.ToString());
                continue;
            }
            if (c == '[')
            {
                int close = text.IndexOf(']', i);
                if (close < 0) throw new GisError("ErrCondition", "查询条件中的方括号不成对：" + text);
                tokens.Add("[" + text.Substring(i + 1, close - i - 1));
                i = close + 1;
                continue;
            }
            if ("<>!=".IndexOf(c) >= 0)
            {
                i++;
                if (i < text.Length && "<>=".IndexOf(text[i]) >= 0 && (c == '<' || text[i] == '=')) i++;
                tokens.Add(text.Substring(start, i - start));
                continue;
            }
            if (c == '(' || c == ')' || c == ',') { tokens.Add(c.ToString()); i++; continue; }
            while (i < text.Length && !char.IsWhiteSpace(text[i]) && "'[<>!=(),".IndexOf(text[i]) < 0) i++;
            tokens.Add(text.Substring(start, i - start));
        }
    }

    string Peek { get { return at < tokens.Count ? tokens[at] : null; } }

    bool Is(string word)
    {
        return Peek != null && string.Equals(Peek, word, StringComparison.OrdinalIgnoreCase);
    }

    void Expect(string token)
    {
        if (!Is(token)) throw Bad();
        at++;
    }

    bool Or()
    {
        bool result = And();
        while (Is("or")) { at++; result = And() | result; }
        return result;
    }

    bool And()
    {
        bool result = Not();
        while (Is("and")) { at++; result = Not() & result; }
        return result;
    }

    bool Not()
    {
        if (Is("not")) { at++; return !Not(); }
        if (Is("("))
        {
            int mark = at;
            at++;
            bool inner = Or();
            if (Is(")")) { at++; return inner; }
            at = mark;
        }
        return Compare();
    }

    bool Compare()
    {
        string left = Operand();
        bool negate = false;
        if (Is("is"))
        {
            at++;
            if (Is("not")) { at++; negate = true; }
            Expect("null");
            return string.IsNullOrEmpty(left) != negate;
        }
        if (Is("not")) { at++; negate = true; }
        if (Is("like"))
        {
            at++;
            string pattern = Operand() ?? "";
            var regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
            return left != null && Regex.IsMatch(left, regex, RegexOptions.Singleline) != negate;
        }
        if (Is("in"))
        {
            at++;
            Expect("(");
            bool found = false;
            while (true)
            {
                string item = Operand();
                found |= left != null && Order(left, item) == 0;
                if (Is(",")) { at++; continue; }
                Expect(")");
                break;
            }
            return left != null && found != negate;
        }
        if (negate) throw Bad();
        string op = Peek;
        if (op == null || !new[] { "=", "<>", "!=", "<", ">", "<=", ">=" }.Contains(op)) throw Bad();
        at++;
        string right = Operand();
        if (left == null || right == null) return false;
        int order = Order(left, right);
        switch (op)
        {
            case "=": return order == 0;
            case "<": return order < 0;
            case ">": return order > 0;
            case "<=": return order <= 0;
            case ">=": return order >= 0;
            default: return order != 0;
        }
    }

    static int Order(string a, string b)
    {
        var invariant = System.Globalization.CultureInfo.InvariantCulture;
        if (double.TryParse(a, System.Globalization.NumberStyles.Float, invariant, out double x)
            && double.TryParse(b, System.Globalization.NumberStyles.Float, invariant, out double y))
            return x.CompareTo(y);
        return string.CompareOrdinal(a, b);
    }

    /// <summary>A quoted text, a number, or a field's value (null when it has none).</summary>
    string Operand()
    {
        string token = Peek ?? throw Bad();
        at++;
        if (token.StartsWith("'")) return token.Substring(1);
        if (token.StartsWith("[")) return value(token.Substring(1));
        if (double.TryParse(token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _)) return token;
        if (Regex.IsMatch(token, @"^[\p{L}_][\p{L}\p{N}_]*$")) return value(token);
        throw Bad();
    }
}
