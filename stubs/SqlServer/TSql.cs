// Stand-in for SQL Server: splits the T-SQL the modules send (install scripts, procedure bodies, LINQ to SQL
// statements) into statements and rewrites only what SQLite rejects or reads differently.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStub
{
    enum TokKind { Word, Quoted, Str, Num, Var, Op }

    sealed class Tok
    {
        public TokKind Kind;
        public string Text;
        public int Start, End;

        public string Upper
        {
            get { return Kind == TokKind.Word ? Text.ToUpperInvariant() : Text; }
        }

        // The identifier without its [brackets] or "quotes".
        public string Name
        {
            get { return Kind == TokKind.Quoted ? Text.Substring(1, Text.Length - 2) : Text; }
        }
    }

    sealed class Statement
    {
        public string Sql;      // null: nothing to run (SET ...)
        public int Command;     // TDS current-command code: 0xC1 select, 0xC3 insert, 0xC4 delete, 0xC5 update
        public string[] Identity; // CREATE TABLE: the IDENTITY column's name and T-SQL type
        public Dictionary<string, string> Hints = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    static class TSql
    {
        public static List<Tok> Tokenize(string s)
        {
            var list = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int start = i;
                TokKind kind;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == '-' && i + 1 < n && s[i + 1] == '-')
                {
                    while (i < n && s[i] != '\n')
                    {
                        i++;
                    }
                    continue;
                }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? n : end + 2;
                    continue;
                }
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'')
                {
                    start = ++i;
                    c = '\'';
                }
                if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    for (i++; i < n; i++)
                    {
                        if (s[i] == close)
                        {
                            if (i + 1 < n && s[i + 1] == close)
                            {
                                i++;
                                continue;
                            }
                            break;
                        }
                    }
                    i = Math.Min(i + 1, n);
                    kind = c == '\'' ? TokKind.Str : TokKind.Quoted;
                }
                else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
                {
                    for (i++; i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#' || s[i] == '@'); i++)
                    {
                    }
                    kind = c == '@' ? TokKind.Var : TokKind.Word;
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    for (i++; i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '.' || ((s[i] == '+' || s[i] == '-') && (s[i - 1] == 'e' || s[i - 1] == 'E'))); i++)
                    {
                    }
                    kind = TokKind.Num;
                }
                else
                {
                    string two = i + 1 < n ? s.Substring(i, 2) : "";
                    i += two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" || two == "!<" || two == "!>" ? 2 : 1;
                    kind = TokKind.Op;
                }
                string text = s.Substring(start, i - start);
                list.Add(new Tok { Kind = kind, Text = kind == TokKind.Var ? text.ToLowerInvariant() : text, Start = start, End = i });
            }
            return list;
        }

        // T-SQL needs no semicolons, so a statement also ends where a keyword at paren depth 0 starts another.
        public static List<Statement> Split(List<Tok> toks)
        {
            var result = new List<Statement>();
            var current = new List<Tok>();
            int depth = 0;
            foreach (Tok t in toks)
            {
                if (t.Text == "(")
                {
                    depth++;
                }
                else if (t.Text == ")")
                {
                    depth--;
                }
                bool end = depth == 0 && t.Text == ";";
                if (end || (depth == 0 && current.Count > 0 && t.Kind == TokKind.Word && StartsStatement(current, t.Upper)))
                {
                    if (current.Count > 0)
                    {
                        result.Add(Translate(current));
                    }
                    current = new List<Tok>();
                }
                if (!end)
                {
                    current.Add(t);
                }
            }
            if (current.Count > 0)
            {
                result.Add(Translate(current));
            }
            return result;
        }

        static bool StartsStatement(List<Tok> current, string word)
        {
            string first = current[0].Upper, previous = current[current.Count - 1].Upper;
            switch (word)
            {
                case "SELECT":
                    return previous != "UNION" && previous != "ALL" && previous != "EXCEPT" && previous != "INTERSECT" && previous != "AS" && first != "WITH"
                        && !(first == "INSERT" && !current.Any(t => t.Upper == "VALUES"));
                case "SET":
                    return !(first == "UPDATE" && !current.Any(t => t.Upper == "SET"));
                case "INSERT":
                case "UPDATE":
                case "DELETE":
                case "CREATE":
                case "DROP":
                case "DECLARE":
                    return true;
                default:
                    return false;
            }
        }

        static Statement Translate(List<Tok> t)
        {
            var statement = new Statement();
            for (int i = 0; i + 1 < t.Count; i++)
            {
                if ((t[i].Kind == TokKind.Word || t[i].Kind == TokKind.Quoted) && t[i].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[i + 1].Text == ".")
                {
                    t.RemoveRange(i--, 2);
                }
            }
            string first = t[0].Upper;
            // SET statements, including SET @variable = ..., produce no SQL and are never run,
            // unlike SQL Server, which applies the option or makes the assignment.
            if (first == "SET")
            {
                return statement;
            }
            statement.Command = first == "SELECT" ? 0xC1 : first == "INSERT" ? 0xC3 : first == "DELETE" ? 0xC4 : first == "UPDATE" ? 0xC5 : 0;
            if (first == "CREATE" && t.Count > 1 && t[1].Upper == "TABLE")
            {
                statement.Sql = CreateTable(t, statement);
                return statement;
            }
            for (int i = 0; i < t.Count; i++)
            {
                Tok k = t[i];
                if (k.Kind == TokKind.Var && (k.Text == "@@identity" || k.Text == "@@rowcount"))
                {
                    k.Kind = TokKind.Word;
                    k.Text = k.Text == "@@identity" ? "last_insert_rowid()" : "changes()";
                }
                else if (k.Kind == TokKind.Op && k.Text == "+" && ((i > 0 && t[i - 1].Kind == TokKind.Str) || (i + 1 < t.Count && t[i + 1].Kind == TokKind.Str)))
                {
                    // Only a + next to a string literal becomes SQLite's ||. SQL Server also
                    // concatenates with + when both sides are string columns or variables, but
                    // here those stay an arithmetic +.
                    k.Text = "||";
                }
                else if (k.Kind == TokKind.Word && k.Upper == "TOP" && i > 0 && (t[i - 1].Upper == "SELECT" || t[i - 1].Upper == "DISTINCT"))
                {
                    Top(t, i--);
                }
                else if (k.Kind == TokKind.Word && i + 1 < t.Count && t[i + 1].Text == "(")
                {
                    switch (k.Upper)
                    {
                        case "SCOPE_IDENTITY":
                            k.Text = "last_insert_rowid";
                            break;
                        case "LEN":
                            // SQLite's length counts trailing spaces, unlike SQL Server's LEN,
                            // which ignores them: LEN('ab  ') is 2 in SQL Server and 4 here.
                            k.Text = "length";
                            break;
                        case "ISNULL":
                            k.Text = "ifnull";
                            break;
                        case "GETDATE":
                        case "GETUTCDATE":
                            Hint(statement, t, i, "datetime");
                            break;
                        case "COUNT":
                        case "COUNT_BIG":
                            Hint(statement, t, i, k.Upper == "COUNT" ? "int" : "bigint");
                            k.Text = "COUNT";
                            break;
                        case "CONVERT":
                        case "CAST":
                            Cast(statement, t, i);
                            break;
                    }
                }
            }
            statement.Sql = Render(t);
            return statement;
        }

        // After CONVERT(...) / CAST(...) / COUNT(...) "AS alias": the T-SQL type the alias column has.
        static void Hint(Statement statement, List<Tok> t, int i, string type)
        {
            int close = Match(t, i + 1);
            if (close + 2 < t.Count && t[close + 1].Upper == "AS")
            {
                statement.Hints[t[close + 2].Name] = type;
            }
        }

        // CONVERT(type, x[, style]) and CAST(x AS type) become CAST(x AS sqlite-type).
        static void Cast(Statement statement, List<Tok> t, int i)
        {
            int open = i + 1, close = Match(t, open), depth = 0;
            var commas = new List<int>();
            int asAt = -1;
            for (int j = open + 1; j < close; j++)
            {
                if (t[j].Text == "(")
                {
                    depth++;
                }
                else if (t[j].Text == ")")
                {
                    depth--;
                }
                else if (depth == 0 && t[j].Text == ",")
                {
                    commas.Add(j);
                }
                else if (depth == 0 && t[j].Upper == "AS")
                {
                    asAt = j;
                }
            }
            List<Tok> type, expression;
            if (t[i].Upper == "CONVERT")
            {
                if (commas.Count == 0)
                {
                    return;
                }
                type = t.GetRange(open + 1, commas[0] - open - 1);
                // The CONVERT style argument after the second comma is dropped, unlike SQL Server,
                // which uses it to format dates and numbers.
                int end = commas.Count > 1 ? commas[1] : close;
                expression = t.GetRange(commas[0] + 1, end - commas[0] - 1);
            }
            else
            {
                if (asAt < 0)
                {
                    return;
                }
                type = t.GetRange(asAt + 1, close - asAt - 1);
                expression = t.GetRange(open + 1, asAt - open - 1);
            }
            string typeText = Render(type);
            Hint(statement, t, i, typeText);
            ColType mapped = MapType(typeText);
            string sqliteType = mapped == ColType.Double ? "REAL" : mapped == ColType.String || mapped == ColType.DateTime ? "TEXT" : "INTEGER";
            var replacement = new List<Tok> { Word("CAST"), Word("(") };
            replacement.AddRange(expression);
            replacement.Add(Word("AS"));
            replacement.Add(Word(sqliteType));
            replacement.Add(Word(")"));
            t.RemoveRange(i, close - i + 1);
            t.InsertRange(i, replacement);
        }

        // TOP (n) / TOP n becomes LIMIT n at the end of its SELECT (its enclosing parentheses or the statement).
        static void Top(List<Tok> t, int i)
        {
            int last = t[i + 1].Text == "(" ? Match(t, i + 1) : i + 1;
            List<Tok> limit = t.GetRange(i + 1, last - i);
            t.RemoveRange(i, last - i + 1);
            int depth = 0, at = i;
            for (; at < t.Count; at++)
            {
                if (t[at].Text == "(")
                {
                    depth++;
                }
                else if (t[at].Text == ")" && depth-- == 0)
                {
                    break;
                }
            }
            limit.Insert(0, Word("LIMIT"));
            t.InsertRange(at, limit);
        }

        // IDENTITY columns become INTEGER PRIMARY KEY AUTOINCREMENT (their T-SQL type kept in statement.Identity); character columns compare without case
        // (as SQL Server's default collation does); CLUSTERED, ON [PRIMARY] and (max) are dropped or rewritten.
        static string CreateTable(List<Tok> t, Statement statement)
        {
            int open = t.FindIndex(k => k.Text == "("), close = Match(t, open);
            var defs = new List<List<Tok>> { new List<Tok>() };
            for (int j = open + 1, depth = 0; j < close; j++)
            {
                if (t[j].Text == "(")
                {
                    depth++;
                }
                else if (t[j].Text == ")")
                {
                    depth--;
                }
                if (depth == 0 && t[j].Text == ",")
                {
                    defs.Add(new List<Tok>());
                }
                else if (t[j].Upper != "CLUSTERED" && t[j].Upper != "NONCLUSTERED")
                {
                    defs[defs.Count - 1].Add(t[j]);
                }
            }
            List<Tok> identityDef = defs.FirstOrDefault(d => d.Any(k => k.Upper == "IDENTITY"));
            string identity = identityDef == null ? null : identityDef[0].Name;
            var columns = new List<string>();
            foreach (List<Tok> def in defs)
            {
                string head = def[0].Upper;
                if (head == "CONSTRAINT" || head == "PRIMARY" || head == "UNIQUE" || head == "FOREIGN" || head == "CHECK")
                {
                    bool identityKey = identity != null && head != "FOREIGN" && IsKeyOf(def, identity);
                    if (!identityKey)
                    {
                        columns.Add(Render(def));
                    }
                    continue;
                }
                int rest = 2;
                string type = def[1].Name.ToLowerInvariant();
                if (def.Count > 2 && def[2].Text == "(")
                {
                    rest = Match(def, 2) + 1;
                    type += Render(def.GetRange(2, rest - 2)).Replace("max", "-1", StringComparison.OrdinalIgnoreCase);
                }
                var tail = new List<Tok>();
                for (int j = rest; j < def.Count; j++)
                {
                    string u = def[j].Upper;
                    if (def == identityDef && u == "IDENTITY")
                    {
                        j = j + 1 < def.Count && def[j + 1].Text == "(" ? Match(def, j + 1) : j;
                    }
                    else if (u == "COLLATE")
                    {
                        // An explicit COLLATE clause is skipped along with its name. A character
                        // column therefore compares as NOCASE even where SQL Server would use a
                        // case-sensitive collation.
                        j++;
                    }
                    else if (def != identityDef || (u != "PRIMARY" && u != "KEY"))
                    {
                        tail.Add(def[j]);
                    }
                }
                if (def == identityDef)
                {
                    statement.Identity = new[] { def[0].Name, type };
                }
                string column = def[0].Text + " " + (def == identityDef ? "INTEGER PRIMARY KEY AUTOINCREMENT" : type);
                if (def != identityDef && MapType(type) == ColType.String)
                {
                    column += " COLLATE NOCASE";
                }
                columns.Add(column + (tail.Count > 0 ? " " + Render(tail) : ""));
            }
            return "CREATE TABLE " + Render(t.GetRange(2, open - 2)) + " (" + string.Join(", ", columns) + ")";
        }

        // A PRIMARY KEY constraint over the identity column alone (SQLite gets it inline).
        static bool IsKeyOf(List<Tok> def, string column)
        {
            int key = def.FindIndex(k => k.Upper == "KEY");
            if (key < 0 || key + 1 >= def.Count || def[key + 1].Text != "(" || !def.Any(k => k.Upper == "PRIMARY"))
            {
                return false;
            }
            var names = def.Skip(key + 2).TakeWhile(k => k.Text != ")").Where(k => k.Text != "," && k.Upper != "ASC" && k.Upper != "DESC").ToList();
            return names.Count == 1 && names[0].Name.Equals(column, StringComparison.OrdinalIgnoreCase);
        }

        // The result column type for a declared T-SQL (or SQLite storage) type name.
        public static ColType MapType(string type)
        {
            type = (type ?? "").Trim().Trim('[', ']').ToLowerInvariant();
            int paren = type.IndexOf('(');
            switch (paren < 0 ? type : type.Substring(0, paren).Trim())
            {
                case "bigint":
                case "integer":
                    return ColType.Int64;
                case "int":
                    return ColType.Int32;
                case "smallint":
                    return ColType.Int16;
                case "tinyint":
                    return ColType.Byte;
                case "bit":
                    return ColType.Bool;
                case "datetime":
                case "smalldatetime":
                case "date":
                    return ColType.DateTime;
                case "float":
                case "real":
                // decimal, numeric and money come back as double here, unlike SQL Server, which
                // returns them as exact decimal values.
                case "decimal":
                case "numeric":
                case "money":
                    return ColType.Double;
                default:
                    return ColType.String;
            }
        }

        // A parameter default from CREATE PROCEDURE: NULL, a number or a string literal.
        public static object Literal(string text)
        {
            long integer;
            double real;
            if (text.Equals("NULL", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            if (text.StartsWith("'"))
            {
                return text.Substring(1, text.Length - 2).Replace("''", "'");
            }
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integer))
            {
                return integer;
            }
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real) ? (object)real : text;
        }

        public static int Match(List<Tok> t, int open)
        {
            for (int j = open, depth = 0; j < t.Count; j++)
            {
                if (t[j].Text == "(")
                {
                    depth++;
                }
                else if (t[j].Text == ")" && --depth == 0)
                {
                    return j;
                }
            }
            throw new SqlStubException(102, "Incorrect syntax: unbalanced parentheses.");
        }

        static string Render(List<Tok> t)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < t.Count; i++)
            {
                string text = t[i].Text;
                if (i > 0 && text != "." && text != "," && text != ")" && text != "(" && t[i - 1].Text != "." && t[i - 1].Text != "(")
                {
                    sb.Append(' ');
                }
                else if (i > 0 && text == "(" && t[i - 1].Kind != TokKind.Word)
                {
                    sb.Append(' ');
                }
                sb.Append(text);
            }
            return sb.ToString();
        }

        static Tok Word(string text)
        {
            return new Tok { Kind = TokKind.Word, Text = text };
        }
    }
}
