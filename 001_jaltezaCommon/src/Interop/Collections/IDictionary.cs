/*
 * Exposes to COM a string-keyed dictionary whose values are added and read through separate typed
 * methods. Each value type has its own add, key-list and get method: strings, 32-bit ints named
 * Long, booleans, and 16-bit shorts named Integer, following COM Long and Integer sizes. .NET
 * callers can use the underlying Dictionary directly through a property hidden from COM.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop.Collections
{
    [ComVisible(true)]
    [Guid("C341ED31-E8B4-40D5-8625-060FB6C97160")]
    public interface IDictionary
    {
        [DispId(1)]
        void AddString(
            string key,
            string value);

        [DispId(2)]
        void AddLong(
            string key,
            int value);

        [DispId(3)]
        void AddBoolean(
            string key,
            [MarshalAs(UnmanagedType.Bool)] bool value);

        [DispId(4)]
        string[] GetStringKeys();

        [DispId(5)]
        string[] GetLongKeys();

        [DispId(6)]
        string[] GetBooleanKeys();

        [DispId(7)]
        string GetStringValue(
            string key);

        [DispId(8)]
        int GetLongValue(
            string key);

        [DispId(9)]
        bool GetBooleanValue(
            string key);

        [DispId(10)]
        void AddInteger(
            string key,
            short value);

        [DispId(11)]
        string[] GetIntegerKeys();

        [DispId(12)]
        short GetIntergerValue(
            string key);

        [ComVisible(false)]
        Dictionary<string, DictionaryValue> RealObject { get; set; }
    }
}
