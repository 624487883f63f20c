// Stand-in of Microsoft's Data Access Application Block (Microsoft.ApplicationBlocks.Data.SqlHelper):
// runs a named stored procedure with the given values as its parameters, in the procedure's order.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.ApplicationBlocks.Data
{
    public sealed class SqlHelper
    {
        private SqlHelper()
        {
        }

        public static SqlDataReader ExecuteReader(SqlConnection connection, string spName, params object[] parameterValues)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            return ExecuteReader(connection, null, spName, parameterValues);
        }

        public static SqlDataReader ExecuteReader(SqlTransaction transaction, string spName, params object[] parameterValues)
        {
            return ExecuteReader(CheckTransaction(transaction), transaction, spName, parameterValues);
        }

        public static object ExecuteScalar(SqlConnection connection, string spName, params object[] parameterValues)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            return Execute(connection, null, spName, parameterValues, cmd => cmd.ExecuteScalar());
        }

        public static object ExecuteScalar(SqlTransaction transaction, string spName, params object[] parameterValues)
        {
            return Execute(CheckTransaction(transaction), transaction, spName, parameterValues, cmd => cmd.ExecuteScalar());
        }

        public static int ExecuteNonQuery(SqlConnection connection, string spName, params object[] parameterValues)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            return (int)Execute(connection, null, spName, parameterValues, cmd => cmd.ExecuteNonQuery());
        }

        public static int ExecuteNonQuery(SqlTransaction transaction, string spName, params object[] parameterValues)
        {
            return (int)Execute(CheckTransaction(transaction), transaction, spName, parameterValues, cmd => cmd.ExecuteNonQuery());
        }

        private static SqlConnection CheckTransaction(SqlTransaction transaction)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException("transaction");
            }
            if (transaction.Connection == null)
            {
                throw new ArgumentException("The transaction has already ended.", "transaction");
            }
            return transaction.Connection;
        }

        // The reader closes the connection when it is closed, but only if the connection was opened here.
        private static SqlDataReader ExecuteReader(SqlConnection connection, SqlTransaction transaction, string spName, object[] parameterValues)
        {
            bool opened = Open(connection);
            try
            {
                SqlCommand cmd = CreateCommand(connection, transaction, spName, parameterValues);
                // The application block's own SqlHelper reads with default behavior on a
                // connection passed in, even one it had to open itself. Here such a reader closes
                // that connection.
                return cmd.ExecuteReader(opened ? CommandBehavior.CloseConnection : CommandBehavior.Default);
            }
            catch
            {
                if (opened)
                {
                    connection.Close();
                }
                throw;
            }
        }

        private static object Execute(SqlConnection connection, SqlTransaction transaction, string spName, object[] parameterValues, Func<SqlCommand, object> run)
        {
            bool opened = Open(connection);
            try
            {
                using (SqlCommand cmd = CreateCommand(connection, transaction, spName, parameterValues))
                {
                    return run(cmd);
                }
            }
            finally
            {
                if (opened)
                {
                    connection.Close();
                }
            }
        }

        private static bool Open(SqlConnection connection)
        {
            if (connection.State == ConnectionState.Open)
            {
                return false;
            }
            connection.Open();
            return true;
        }

        // The values go as unnamed parameters, which the server binds by position. The collection names an
        // unnamed parameter "ParameterN" when it is added, so the name is cleared again afterwards.
        private static SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction, string spName, object[] parameterValues)
        {
            if (string.IsNullOrEmpty(spName))
            {
                throw new ArgumentNullException("spName");
            }
            // Unlike the application block, which asks the server for the procedure's parameters
            // and throws when the number of values differs, this stub sends the values without
            // names and checks no count.
            SqlCommand cmd = new SqlCommand(spName, connection, transaction);
            cmd.CommandType = CommandType.StoredProcedure;
            if (parameterValues != null)
            {
                foreach (object value in parameterValues)
                {
                    SqlParameter parameter = cmd.Parameters.AddWithValue(string.Empty, value ?? DBNull.Value);
                    parameter.ParameterName = string.Empty;
                }
            }
            return cmd;
        }
    }
}
