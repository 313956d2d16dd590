/*
 * Plain holder for an account format's mask and preset strings.
 */
using System.Diagnostics.CodeAnalysis;

namespace jalteza.OfficeLine.Common.Client
{
    public class AccountFormat
    {
        public string Mask { get; set; }

        public string[] Presets { get; set; }
    }
}
