using System;
using System.Data.Common;
using System.IO;
using jalteza.Common.Composition;
using SqlServerStandIn;

namespace jalteza.Tests
{
    /// <summary>
    /// A fresh stand-in database in a temporary file, with parameterised statements for the tests' own rows;
    /// the container is composed from the test output directory. Deletes the file on dispose.
    /// </summary>
    internal abstract class StandInDb : IDisposable
    {
        private readonly string _file;

        protected StandInDb(string prefix)
        {
            // The runner may shadow-copy the test assembly alone; the code base names the output directory.
            IocFactory.TestAssemblyPath = Path.GetDirectoryName(new Uri(typeof(StandInDb).Assembly.CodeBase).LocalPath);
            _file = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N") + ".db");
            Connection = StandInDatabase.Create(_file);
        }

        public StandInConnection Connection { get; }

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

        private DbCommand Command(string sql, object[] nameValues)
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

        public virtual void Dispose()
        {
            Connection.Dispose();
            foreach (var f in new[] { _file, _file + "-wal", _file + "-shm", _file + "-journal" })
                if (File.Exists(f)) File.Delete(f);
        }
    }
}
