/*
 * Gives the data managers three ways to run SQL on a SQLite database: a query into a DataSet, a
 * scalar, and a statement run once or once per parameter set. Every call opens its own connection
 * from the stored connection string and disposes it on return. Writes run in a transaction that is
 * committed only after all statements succeed, so an exception leaves it uncommitted.
 * CreateCommand binds each parameter as '@' plus its key. GetNextId builds on ExecuteScalar to
 * hand out ids from the IdSequence table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// Runs the data managers' SQL on the SQLite database; each parameter is bound to @name.
    /// </summary>
    public class BaseDataManager
    {
        private string m_ConnectionString;

        public BaseDataManager(string connectionString)
        {
            m_ConnectionString = connectionString;
        }

        /// <summary>
        /// Builds a parameter set with a single entry, as GetNextId needs.
        /// </summary>
        protected static IDataManagerParameters Parameters(string name, DataManagerParameterType type, object value)
        {
            IDataManagerParameters parameters = new DataManagerParameters();
            parameters.Add(name, new DataManagerParameter(type, value));
            return parameters;
        }

        protected DataSet GetDataSet(string sql, IDataManagerParameters parameters)
        {
            using (SqliteConnection connection = new SqliteConnection(m_ConnectionString))
            {
                DataSet dataSet = new DataSet();
                // The connection is never opened here; the data adapter opens a closed connection
                // for the fill and closes it again.
                new SqliteDataAdapter(CreateCommand(connection, sql, parameters)).Fill(dataSet);
                return dataSet;
            }
        }

        protected int ExecuteScalar(string sql, IDataManagerParameters parameters)
        {
            using (SqliteConnection connection = new SqliteConnection(m_ConnectionString))
            {
                connection.Open();
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    // A query that yields no value converts to 0 rather than throwing.
                    int result = Convert.ToInt32(CreateCommand(connection, sql, parameters).ExecuteScalar());
                    transaction.Commit();
                    return result;
                }
            }
        }

        protected void ExecuteNonQuery(string sql, IDataManagerParameters parameters)
        {
            // Wraps the single set in an array so both overloads share one transactional path.
            ExecuteNonQuery(sql, new IDataManagerParameters[] { parameters });
        }

        /// <summary>
        /// Runs the SQL once for each set of parameters, all in one transaction.
        /// </summary>
        protected void ExecuteNonQuery(string sql, IEnumerable<IDataManagerParameters> parametersList)
        {
            using (SqliteConnection connection = new SqliteConnection(m_ConnectionString))
            {
                connection.Open();
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    // An empty list runs nothing and commits an empty transaction.
                    foreach (IDataManagerParameters parameters in parametersList)
                    {
                        CreateCommand(connection, sql, parameters).ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Hands out a new id for the table: above every id the sequence has handed out and every
        /// id in the table, before the row is inserted.
        /// </summary>
        protected int GetNextId(string tableName)
        {
            // The table name is spliced into the text because SQL cannot bind a table name. For a
            // new sequence row and ids up to 7 in the table: NextId is inserted as 0, updated to
            // MAX(0, 7) + 1 = 8, and 8 is returned. The next call gives 9 even if 8 was never
            // inserted. An empty table yields 1.
            return ExecuteScalar(
                "INSERT OR IGNORE INTO IdSequence (Name, NextId) VALUES (@Name, 0); " +
                "UPDATE IdSequence SET NextId = MAX(NextId, (SELECT IFNULL(MAX(Id), 0) FROM " + tableName + ")) + 1 WHERE Name = @Name; " +
                "SELECT NextId FROM IdSequence WHERE Name = @Name",
                Parameters("Name", DataManagerParameterType.String, tableName));
        }

        private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, IDataManagerParameters parameters)
        {
            SqliteCommand command = new SqliteCommand(sql, connection);
            if (parameters != null)
            {
                foreach (KeyValuePair<string, DataManagerParameter> parameter in parameters)
                {
                    // A null value is bound as DBNull.Value so the column receives SQL NULL.
                    command.Parameters.AddWithValue("@" + parameter.Key, parameter.Value.Value ?? DBNull.Value);
                }
            }
            return command;
        }
    }
}
