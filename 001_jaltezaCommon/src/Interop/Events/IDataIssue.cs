/*
 * Describes a data issue record to COM: the client and module it belongs to, category and
 * reference fields, a description and severity, creation and last-update timestamps and an update
 * count. The internal category is read-only as a typed value but can also be set as a string.
 */
using jalteza.DataIssue.Resources;
using System;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop.Events
{
    [ComVisible(true)]
    [Guid("2C65AC06-598D-423A-B824-93AD006D9E91")]
    public interface IDataIssue
    {
        [DispId(1)]
        short ClientId { get; set; }

        [DispId(2)]
        Modules Module { get; set; }

        [DispId(10)]
        Category InternalCategory { get; }

        [DispId(11)]
        string InternalCategoryString { get; set; }

        [DispId(3)]
        string InternalReferenceKey { get; set; }

        [DispId(4)]
        string Category { get; set; }

        [DispId(5)]
        string ReferenceType { get; set; }

        [DispId(6)]
        string Reference { get; set; }

        [DispId(7)]
        string Description { get; set; }

        [DispId(8)]
        DateTime CreationDate { get; set; }

        [DispId(9)]
        DateTime LastUpdateDate { get; set; }

        [DispId(12)]
        int UpdateCount { get; set; }

        [DispId(13)]
        string Severity { get; set; }
    }
}
