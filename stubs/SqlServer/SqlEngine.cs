// Stand-in for SQL Server: runs the translated T-SQL on one SQLite connection, keeps stored procedures
// (name, parameters, body) in a side table, and reports result sets and row counts to an IResultSink.
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    enum ColType { Int64, Int32, Int16, Byte, Bool, DateTime, Double, String }

    interface IResultSink
    {
        void Columns(string[] names, ColType[] types);
        void Row(object[] values);
        // command: the TDS current-command code; count: affected or selected rows, -1 for none.
        void StatementDone(int command, long count);
    }

    sealed class SqlStubException : Exception
    {
        public readonly int Number;

        public SqlStubException(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    sealed class SqlEngine : IDisposable
    {
        readonly SqliteConnection mDb;

        public SqlEngine(string file)
        {
            mDb = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false, DefaultTimeout = 30 }.ToString());
            mDb.Open();
            Execute("PRAGMA busy_timeout = 30000");
            Execute("PRAGMA journal_mode = WAL");
            mDb.CreateFunction("GETDATE", () => TdsSession.CanonicalDate(DateTime.Now), false);
            mDb.CreateFunction("GETUTCDATE", () => TdsSession.CanonicalDate(DateTime.UtcNow), false);
            Execute("CREATE TABLE IF NOT EXISTS __procedures (name TEXT PRIMARY KEY COLLATE NOCASE, params TEXT NOT NULL, body TEXT NOT NULL)");
            // SQLite reports an INTEGER PRIMARY KEY column as INTEGER whatever it was declared as: its T-SQL type is kept here.
            Execute("CREATE TABLE IF NOT EXISTS __identity (name TEXT PRIMARY KEY COLLATE NOCASE, type TEXT NOT NULL)");
        }

        bool InTransaction
        {
            get { return SQLitePCL.raw.sqlite3_get_autocommit(mDb.Handle) == 0; }
        }

        public void Begin()
        {
            // SQL Server lets BEGIN TRANSACTION nest by raising the transaction count. SQLite
            // refuses BEGIN inside an open transaction, so a second Begin here throws.
            Execute("BEGIN IMMEDIATE");
        }

        public void Commit()
        {
            // With no open transaction this does nothing, where SQL Server's COMMIT and ROLLBACK
            // raise an error. The same holds for Rollback below.
            if (InTransaction)
            {
                Execute("COMMIT");
            }
        }

        public void Rollback()
        {
            if (InTransaction)
            {
                Execute("ROLLBACK");
            }
        }

        public void Dispose()
        {
            mDb.Dispose();
        }

        public void RunBatch(string text, IResultSink sink)
        {
            List<Tok> toks = TSql.Tokenize(text);
            if (toks.Count > 1 && toks[0].Upper == "CREATE" && (toks[1].Upper == "PROCEDURE" || toks[1].Upper == "PROC"))
            {
                CreateProcedure(text, toks);
                sink.StatementDone(0, -1);
                return;
            }
            Run(TSql.Split(toks), new Dictionary<string, object>(), sink);
        }

        public void RunStatements(string text, Dictionary<string, object> values, IResultSink sink)
        {
            Run(TSql.Split(TSql.Tokenize(text)), values, sink);
        }

        // Binds the call's values to the procedure's parameters by name, or by position where unnamed.
        public void RunProcedure(string name, List<KeyValuePair<string, object>> args, IResultSink sink)
        {
            // Only the last dotted part is kept, so schema-qualified names that SQL Server tells
            // apart reach the same procedure here.
            name = name.Substring(name.LastIndexOf('.') + 1).Trim('[', ']');
            string parameters = null, body = null;
            using (var cmd = mDb.CreateCommand())
            {
                cmd.CommandText = "SELECT params, body FROM __procedures WHERE name = @name";
                cmd.Parameters.AddWithValue("@name", name);
                using (var reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        parameters = reader.GetString(0);
                        body = reader.GetString(1);
                    }
                }
            }
            if (body == null)
            {
                throw new SqlStubException(2812, "Could not find stored procedure '" + name + "'.");
            }
            var declared = new List<string>();
            var values = new Dictionary<string, object>();
            foreach (string line in parameters.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = line.Split(' ', 2);
                declared.Add(parts[0]);
                values[parts[0]] = parts.Length > 1 ? TSql.Literal(parts[1]) : Missing.Value;
            }
            for (int i = 0; i < args.Count; i++)
            {
                string key = args[i].Key.ToLowerInvariant();
                // Unlike SQL Server, an unnamed value that follows named ones is still bound by
                // its position. A parameter named twice keeps its last value instead of raising an
                // error.
                if (key.Length == 0)
                {
                    if (i >= declared.Count)
                    {
                        throw new SqlStubException(8144, "Procedure or function " + name + " has too many arguments specified.");
                    }
                    key = declared[i];
                }
                else if (!values.ContainsKey(key))
                {
                    throw new SqlStubException(8145, args[i].Key + " is not a parameter for procedure " + name + ".");
                }
                values[key] = args[i].Value;
            }
            foreach (var pair in values)
            {
                if (pair.Value == Missing.Value)
                {
                    throw new SqlStubException(201, "Procedure or function '" + name + "' expects parameter '" + pair.Key + "', which was not supplied.");
                }
            }
            Run(TSql.Split(TSql.Tokenize(body)), values, sink);
        }

        void CreateProcedure(string text, List<Tok> t)
        {
            int i = 2;
            string name = null;
            while (i < t.Count && (t[i].Kind == TokKind.Word || t[i].Kind == TokKind.Quoted || t[i].Text == "."))
            {
                if (t[i].Text != "." && t[i].Upper != "AS")
                {
                    name = t[i].Name;
                }
                else if (t[i].Upper == "AS")
                {
                    break;
                }
                i++;
            }
            bool paren = i < t.Count && t[i].Text == "(";
            if (paren)
            {
                i++;
            }
            var parameters = new List<string>();
            while (i < t.Count && t[i].Kind == TokKind.Var)
            {
                string line = t[i++].Text;
                if (t[i].Upper == "AS")
                {
                    i++;
                }
                i++;
                if (i < t.Count && t[i].Text == "(")
                {
                    i = TSql.Match(t, i) + 1;
                }
                if (i < t.Count && t[i].Text == "=")
                {
                    string literal = t[++i].Text;
                    if (literal == "-")
                    {
                        literal += t[++i].Text;
                    }
                    line += " " + literal;
                    i++;
                }
                // OUTPUT, OUT and READONLY are skipped, so the parameter is kept like any input
                // one.
                while (i < t.Count && (t[i].Upper == "OUTPUT" || t[i].Upper == "OUT" || t[i].Upper == "READONLY" || t[i].Text == ","))
                {
                    i++;
                }
                parameters.Add(line);
            }
            if (paren && i < t.Count && t[i].Text == ")")
            {
                i++;
            }
            if (name == null || i >= t.Count || t[i].Upper != "AS")
            {
                throw new SqlStubException(102, "Incorrect syntax in CREATE PROCEDURE.");
            }
            // The body is stored as text without being parsed, so its syntax errors surface only
            // when the procedure runs, not at CREATE as in SQL Server.
            string body = text.Substring(t[i].End);
            List<Tok> b = TSql.Tokenize(body);
            if (b.Count > 1 && b[0].Upper == "BEGIN" && b[1].Upper != "TRAN" && b[1].Upper != "TRANSACTION" && b[b.Count - 1].Upper == "END")
            {
                body = body.Substring(b[0].End, b[b.Count - 1].Start - b[0].End);
            }
            using (var cmd = mDb.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO __procedures (name, params, body) VALUES (@name, @params, @body)";
                cmd.Parameters.AddWithValue("@name", name);
                cmd.Parameters.AddWithValue("@params", string.Join("\n", parameters));
                cmd.Parameters.AddWithValue("@body", body);
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (SqliteException)
                {
                    throw new SqlStubException(2714, "There is already an object named '" + name + "' in the database.");
                }
            }
        }

        void Run(List<Statement> statements, Dictionary<string, object> values, IResultSink sink)
        {
            foreach (Statement s in statements)
            {
                if (s.Sql == null)
                {
                    continue;
                }
                Program.Log("    sqlite: " + s.Sql);
                using (var cmd = mDb.CreateCommand())
                {
                    cmd.CommandText = s.Sql;
                    foreach (var pair in values)
                    {
                        cmd.Parameters.AddWithValue(pair.Key, pair.Value ?? DBNull.Value);
                    }
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (s.Identity != null)
                        {
                            Execute("INSERT OR REPLACE INTO __identity (name, type) VALUES (@p0, @p1)", s.Identity);
                        }
                        if (reader.FieldCount == 0)
                        {
                            sink.StatementDone(s.Command, s.Command == 0 ? -1 : reader.RecordsAffected);
                            continue;
                        }
                        bool more = reader.Read();
                        var names = new string[reader.FieldCount];
                        var types = new ColType[names.Length];
                        for (int i = 0; i < names.Length; i++)
                        {
                            names[i] = reader.GetName(i);
                            // The hint from CONVERT/CAST/COUNT, else the column's declared type, else (INTEGER: an
                            // identity column or a computed value) the identity type, else int as a T-SQL literal is.
                            string declared;
                            if (!s.Hints.TryGetValue(names[i], out declared) && (declared = reader.GetDataTypeName(i)) == "INTEGER")
                            {
                                declared = Scalar("SELECT type FROM __identity WHERE name = @p0", names[i]) as string ?? "int";
                            }
                            types[i] = TSql.MapType(declared);
                        }
                        sink.Columns(names, types);
                        long count = 0;
                        for (; more; more = reader.Read(), count++)
                        {
                            var row = new object[names.Length];
                            for (int i = 0; i < row.Length; i++)
                            {
                                row[i] = reader.IsDBNull(i) ? null : Convert(reader.GetValue(i), types[i]);
                            }
                            sink.Row(row);
                        }
                        sink.StatementDone(0xC1, count);
                    }
                }
            }
        }

        static object Convert(object v, ColType type)
        {
            IFormatProvider inv = CultureInfo.InvariantCulture;
            switch (type)
            {
                case ColType.Int64: return System.Convert.ToInt64(v, inv);
                case ColType.Int32: return System.Convert.ToInt32(v, inv);
                case ColType.Int16: return System.Convert.ToInt16(v, inv);
                case ColType.Byte: return System.Convert.ToByte(v, inv);
                case ColType.Bool: return System.Convert.ToInt64(v, inv) != 0;
                case ColType.Double: return System.Convert.ToDouble(v, inv);
                case ColType.DateTime: return DateTime.Parse(System.Convert.ToString(v, inv), inv);
                default: return v is byte[] bytes ? System.Text.Encoding.UTF8.GetString(bytes) : System.Convert.ToString(v, inv);
            }
        }

        void Execute(string sql, params object[] values)
        {
            Scalar(sql, values);
        }

        object Scalar(string sql, params object[] values)
        {
            using (var cmd = mDb.CreateCommand())
            {
                cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return cmd.ExecuteScalar();
            }
        }

        sealed class Missing
        {
            public static readonly Missing Value = new Missing();
        }
    }
}
