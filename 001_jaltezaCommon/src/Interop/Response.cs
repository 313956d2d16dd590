/*
 * Wraps a library response for COM clients, exposing its success flag, its messages and a joined
 * message text.
 */
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using jalteza.Common.Response;

namespace jalteza.Common.Interop
{
	[Guid("A90741BA-4AA8-4C87-9A72-5A437D2DB57E")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class Response : IResponse
	{
		private readonly jalteza.Common.Response.IResponse _realObject;

		#region Constructors

		public Response()
		{
			this._realObject = new jalteza.Common.Response.Response();	
		}

		public Response(jalteza.Common.Response.Response response)
		{
			this._realObject = response;
		}

		public Response(jalteza.Common.Response.IResponse response)
		{
			this._realObject = response;
		}

		#endregion

		public bool Success => _realObject.Success;

	    /// <summary>
	    /// Each read builds a new ArrayList of message wrappers, so changes to it do not reach the
	    /// wrapped response.
	    /// </summary>
	    public ArrayList Messages
	    {
		    get
		    {
			    if (!_realObject.Messages.Any())
			    {
				    return new ArrayList();
			    }

				return new ArrayList(_realObject.Messages.Select(m => new Message(m)).ToList());
		    }
	    }

		/// <summary>
		/// The message texts are joined in order. For example, "A" and "B" with "; " give "A; B",
		/// and no messages give an empty string.
		/// </summary>
		public string GetMessageSummary(string delimiter)
		{
			return string.Join(delimiter, _realObject.Messages.Select(m => m.Text).ToArray());
		}
	}
}
