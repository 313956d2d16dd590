/*
 * A COM-visible pair of string key and value; Init sets both in one call, while each also has its
 * own setter.
 */
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("2b848649-abc5-410c-9dff-f03b01cbad2a")]
    public interface IKeyValuePair
    {
        [DispId(1)]
        string Key { get; set; }

        [DispId(2)]
        string Value { get; set; }

        [DispId(3)]
        void Init(string key, string value);

    }
}
