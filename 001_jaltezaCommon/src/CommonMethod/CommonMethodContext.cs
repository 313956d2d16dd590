/*
 * Holds what one plug-in run receives: a database connection, a client id, a cancel flag with a
 * read-only cancelable marker, and a replaceable parameter object. CommonMethodsHandler passes it
 * by reference to each plug-in in turn.
 */
using System;
using System.Data.Common;

namespace jalteza.Common.CommonMethod
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CommonMethodContext
	{
		#region Properties

		public bool Cancel { get; set; }

		public bool Cancelable { get; private set; }

		public short ClientId { get; private set; }

		public DbConnection DbConnection { get; private set; }

		public object Parameter { get; set; }

		#endregion

		#region Constructor

		public CommonMethodContext(DbConnection dbConnection, short clientId, bool cancelable, Object parameter)
		{
			this.DbConnection = dbConnection;
			this.ClientId = clientId;
			this.Cancelable = cancelable;
			this.Parameter = parameter;
		}

		#endregion
	}
}
