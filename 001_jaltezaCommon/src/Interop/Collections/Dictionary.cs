/*
 * Provides a string-keyed dictionary for COM clients. Each value is stored together with a
 * recorded type tag. Adders and key listers work per tag, and getters unbox the stored value by a
 * fixed type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop.Collections
{
	[Guid("C509F0F0-5CF3-49C7-8BC9-9DB0FDD45943")]
    [ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class Dictionary : IDictionary
	{
		private Dictionary<string, DictionaryValue> _dictionary;

		/// <summary>
		/// Hidden from COM. Setting it replaces the whole store that every method reads.
		/// </summary>
		[ComVisible(false)]
		public Dictionary<string, DictionaryValue> RealObject
		{
			get
			{
				return _dictionary;
			}
			set
			{
				_dictionary = value;
			}
		}

		#region Constructor

		public Dictionary()
		{
			_dictionary = new Dictionary<string, DictionaryValue>();
		}

		#endregion

		#region Methods

		#region Strings

		public void AddString(string key, string value)
		{
			Add<string>(key, value);
		}
		#endregion

		#region Longs
		/// <summary>
		/// The tag recorded is long, but the value is boxed as int, which is why GetLongValue
		/// unboxes as int.
		/// </summary>
		public void AddLong(string key, int value)
		{
			Add<long>(key, value);
		}
		#endregion

		#region Integers
		/// <summary>
		/// The tag recorded is int, but the value stays boxed as a 16-bit value, which is why
		/// GetIntergerValue unboxes as short.
		/// </summary>
		public void AddInteger(string key, Int16 value)
		{
			Add<int>(key, value);
		}
		#endregion

		#region Booleans
		public void AddBoolean(string key, [MarshalAs(UnmanagedType.Bool)] bool value)
			{

			Add<bool>(key, value);
		}

		#endregion

		/// <summary>
		/// This uses Dictionary.Add, so adding a key that already exists throws ArgumentException,
		/// even under a different type.
		/// </summary>
		private void Add<T>(string key, object value)
        {
			_dictionary.Add(key, new DictionaryValue()
			{
				DataType = typeof(T),
				Value = value
			});
        }

		public string[] GetStringKeys()
		{

			return GetKeys<string>();
		}

		public string[] GetLongKeys()
		{
			return GetKeys<long>();
		}

		public string[] GetBooleanKeys()
		{
			return GetKeys<bool>();
			
		}

		public string GetStringValue(string key)
		{
			return GetValue<string>(key);
		}

		public int GetLongValue(string key)
		{
			return GetValue<int>(key);
		}

		public bool GetBooleanValue(string key)
		{
			return GetValue<bool>(key);
		}

		/// <summary>
		/// A missing key throws KeyNotFoundException. Unboxing succeeds only when T exactly matches
		/// the boxed type, otherwise it throws InvalidCastException.
		/// </summary>
		private T GetValue<T>(string key)
        {
			var item = _dictionary[key];

			return (T) item.Value;
		}

		/// <summary>
		/// Keys are matched by their recorded tag, not by the runtime type of the value.
		/// </summary>
		private string[] GetKeys<T>()
        {
			return _dictionary.Where(kvp => kvp.Value.DataType == typeof(T)).Select(kvp => kvp.Key).ToArray();
        }

		public string[] GetIntegerKeys()
		{
			return GetKeys<int>();
		}

		public short GetIntergerValue(string key)
		{
			return GetValue<short>(key);
		}

		#endregion
	}

	[ComVisible(false)]
	public class DictionaryValue
    {
		public Type DataType { get; set; }
		public object Value { get; set; }
	}
}
