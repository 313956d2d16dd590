using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using jalteza.Common;
using jalteza.Common.Composition;
using jalteza.Common.DataAccess;
using SqlServerStandIn;

namespace jalteza.Tests.Jobs
{
    /// <summary>
    /// A fresh stand-in database in a temporary file and a <see cref="DataAccessClientContext"/> over it, with the
    /// container composed by <see cref="IocFactory"/> from the test output directory. Deletes the file on dispose.
    /// </summary>
    internal sealed class JobFixture : IDisposable
    {
        public const short Client = 123;

        private readonly string _file = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N") + ".db");

        public StandInConnection Connection { get; }

        public DataAccessClientContext Context { get; }

        public JobFixture(Modules module = Modules.None)
        {
            // The runner may shadow-copy the test assembly alone; the code base names the output directory.
            IocFactory.TestAssemblyPath = Path.GetDirectoryName(new Uri(typeof(JobFixture).Assembly.CodeBase).LocalPath);
            Connection = StandInDatabase.Create(_file);
            Context = new DataAccessClientContext(Client, Connection, module);
        }

        public T Resolve<T>() => Context.IocContainer.Resolve<T>();

        /// <summary>Runs a parameterised statement; parameters are given as name/value pairs.</summary>
        public int Exec(string sql, params object[] nameValues)
        {
            using (var cmd = Command(sql, nameValues))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Reads one value.</summary>
        public object Scalar(string sql, params object[] nameValues)
        {
            using (var cmd = Command(sql, nameValues))
                return cmd.ExecuteScalar();
        }

        private System.Data.Common.DbCommand Command(string sql, object[] nameValues)
        {
            var cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            for (var i = 0; i < nameValues.Length; i += 2)
            {
                var p = cmd.CreateParameter();
                p.ParameterName = (string)nameValues[i];
                p.Value = nameValues[i + 1] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        public void Dispose()
        {
            Context.Dispose();
            Connection.Dispose();
            foreach (var f in new[] { _file, _file + "-wal", _file + "-shm", _file + "-journal" })
                if (File.Exists(f)) File.Delete(f);
        }
    }
}
