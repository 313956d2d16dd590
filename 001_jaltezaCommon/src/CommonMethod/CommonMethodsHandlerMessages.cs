/*
 * Builds the handler's error texts from resource format strings. Every request-related text embeds
 * the same token/method/property phrase made by Request. Load and execute failures also embed a
 * type-and-assembly phrase made by Identity. Each format string must have placeholders for the
 * arguments passed to it here.
 */
namespace jalteza.Common.CommonMethod
{
	internal static class CommonMethodsHandlerMessages
	{
		public static string SelectFailed(string token, string method, string property, string errorDetails)
		{
			var request = Request(token, method, property);
			return string.Format(Properties.Resources.CommonMethodsHandlerSelectFailed, request, errorDetails);
		}

		private static string Request(string token, string method, string property)
		{
			// The resource format is filled with token, method and property in that order.
			return string.Format(Properties.Resources.CommonMethodsHandlerRequestFormat, token, method, property);
		}

		public static string LoadFailed(string token, string method, string property, string typeName, string assemblyName, string errorDetails)
		{
			var request = Request(token, method, property);
			var identity = Identity(typeName, assemblyName);
			// The format string receives the request, then the identity, then the error details.
			return string.Format(Properties.Resources.CommonMethodsHandlerLoadFailed, request, identity, errorDetails);
		}

		private static string Identity(string typeName, string assemblyName)
		{
			return string.Format(Properties.Resources.CommonMethodsHandlerIdentityFormat, typeName, assemblyName);
		}

		public static string ExecuteFailed(string token, string method, string property, string typeName, string assemblyName, string errorDetails)
		{
			var request = Request(token, method, property);
			var identity = Identity(typeName, assemblyName);
			// The order here differs from LoadFailed: identity comes first, then request, then
			// details. The resource placeholders have to follow this order.
			return string.Format(Properties.Resources.CommonMethodsHandlerExecuteFailed, identity, request, errorDetails);
		}

		public static string ContextWrongType()
		{
			// The resource text is returned as is, with nothing filled in.
			return Properties.Resources.CommonMethodsHandlerContextWrongType;
		}

		public static string ContextParameterWrongType()
		{
			return Properties.Resources.CommonMethodsHandlerContextParameterWrongType;
		}

		public static string MandantMissing(string token, string method, string property)
		{
			var request = Request(token, method, property);
			// Only the request phrase is inserted into this message.
			return string.Format(Properties.Resources.CommonMethodsHandlerMandantMissing, request);
		}

		public static string ParameterBagMissing(string token, string method, string property)
		{
			var request = Request(token, method, property);
			return string.Format(Properties.Resources.CommonMethodsHandlerParameterBagMissing, request);
		}
	}
}
