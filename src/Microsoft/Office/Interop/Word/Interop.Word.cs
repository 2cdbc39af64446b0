/*
 * Declares by hand the part of Word's COM automation model used here: starting Word, reading its
 * Version and Build, opening a file through Documents.Open, exporting a document to PDF or XPS
 * with ExportAsFixedFormat, and closing the document and quitting Word. Data flows Application to
 * Documents to Document, since each object is only reachable from the previous one. Interfaces
 * marked InterfaceIsIDispatch are called late-bound through IDispatch by the DispId on each
 * member, so only the members used need declaring and their order is free. TypeIdentifier marks
 * each type for type equivalence, and enum values cross to Word as plain integers.
 */
namespace Microsoft.Office.Interop.Word {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dispatch-only collection: Open is reached by DispId 19, not by a vtable slot. The
    /// IEnumerable base lets C# code write foreach over it, and DefaultMember names Item for
    /// default-member access.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.TypeIdentifier,
    System.Reflection.DefaultMember("Item"),
    System.Runtime.InteropServices.Guid("0002096C-0000-0000-C000-000000000046"),
    System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface Documents : System.Collections.IEnumerable {
        /// <summary>
        /// Opens a file and returns the document as an interface pointer. Only FileName is
        /// required; the other fifteen are Optional, so a C# caller may omit them and the compiler
        /// passes Type.Missing, which reaches Word as a missing argument. Because the interface is
        /// ComImport, C# also lets callers drop the ref keyword and pass plain values such as a
        /// path string. Each object is marshalled as a VARIANT (UnmanagedType.Struct).
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.Document Open([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object FileName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object ConfirmConversions, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object ReadOnly, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object AddToRecentFiles, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object PasswordDocument, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object PasswordTemplate, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Revert, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object WritePasswordDocument, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object WritePasswordTemplate, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Format, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Encoding, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Visible, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object OpenAndRepair, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object DocumentDirection, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object NoEncodingDialog, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object XMLTransform);
    }

    /// <summary>
    /// The two-argument TypeIdentifier gives a scope GUID and a full type name; an enum declared
    /// elsewhere with the same pair is treated as the same type, so values pass between assemblies
    /// without conversion.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportCreateBookmarks")]
    public enum WdExportCreateBookmarks {
        /// <summary>
        /// These integers are sent to Word unchanged, so each must stay exactly as written.
        /// </summary>
        wdExportCreateNoBookmarks = 0,
        wdExportCreateHeadingBookmarks = 1,
        wdExportCreateWordBookmarks = 2,
    }

    [System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportFormat")]
    public enum WdExportFormat {
        /// <summary>
        /// Only two formats are declared; 17 and 18 are the numbers Word receives, not positions in
        /// the list.
        /// </summary>
        wdExportFormatPDF = 17,
        wdExportFormatXPS = 18,
    }

    [System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportItem")]
    public enum WdExportItem {
        /// <summary>
        /// The members need not be consecutive: 0 and 7 go out as written, and casting any other
        /// integer to this enum still compiles and is passed through unchanged.
        /// </summary>
        wdExportDocumentContent = 0,
        wdExportDocumentWithMarkup = 7,
    }

    [System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportOptimizeFor")]
    public enum WdExportOptimizeFor {
        /// <summary>
        /// Selected through the OptimizeFor parameter of ExportAsFixedFormat, whose default is 0
        /// (print).
        /// </summary>
        wdExportOptimizeForPrint = 0,
        wdExportOptimizeForOnScreen = 1,
    }

    [System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportRange")]
    public enum WdExportRange {
        /// <summary>
        /// Selected through the Range parameter of ExportAsFixedFormat, whose default is 0 (the
        /// whole document).
        /// </summary>
        wdExportAllDocument = 0,
        wdExportSelection = 1,
        wdExportCurrentPage = 2,
        wdExportFromTo = 3,
    }

    /// <summary>
    /// Same IDispatch approach as Documents: the three getters and Quit are called by DispIds 6,
    /// 24, 47 and 1105. The Application interface reuses this same Guid and derives from this
    /// interface, so its members are these.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.Guid("00020970-0000-0000-C000-000000000046"),
    System.Reflection.DefaultMember("Name"),
    System.Runtime.InteropServices.TypeIdentifier,
    System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Application {
        
        /// <summary>
        /// Entry point to opening files: the returned interface pointer is where Open is called.
        /// </summary>
        Microsoft.Office.Interop.Word.Documents Documents {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Read-only; the BSTR Word returns is converted to a .NET string by the marshaller.
        /// </summary>
        string Version {
            [System.Runtime.InteropServices.DispIdAttribute(24)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Same BSTR-to-string conversion as Version, under DispId 47.
        /// </summary>
        string Build {
            [System.Runtime.InteropServices.DispIdAttribute(47)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Takes three optional VARIANTs like Document.Close; calling Quit() with none passes
        /// Type.Missing for each. The Documents collection and any Document obtained from it belong
        /// to this application object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1105)]
        void Quit([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object SaveChanges, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object OriginalFormat, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object RouteDocument);
    }

    /// <summary>
    /// Dispatch-only like the others: Close and ExportAsFixedFormat are called by DispIds 1105 and
    /// 552. Quit on _Application also uses 1105, which is harmless because a DispId is resolved
    /// against the interface it is invoked on.
    /// </summary>
    [System.Runtime.InteropServices.ComImport, 
    System.Runtime.InteropServices.TypeIdentifier,
    System.Reflection.DefaultMember("Name"),
    System.Runtime.InteropServices.Guid("0002096B-0000-0000-C000-000000000046"),
    System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Document 
    {

        #region Déclarations de méthode issues du type COM

        /// <summary>
        /// Same three optional VARIANT parameters as Quit, so Close() with no arguments sends
        /// Type.Missing for all three.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1105)]
        void Close(
            [System.Runtime.InteropServices.In, 
            System.Runtime.InteropServices.Optional, 
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] 
            ref object SaveChanges, 
            [System.Runtime.InteropServices.In, 
            System.Runtime.InteropServices.Optional, 
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] 
            ref object OriginalFormat, 
            [System.Runtime.InteropServices.In, 
            System.Runtime.InteropServices.Optional, 
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] 
            ref object RouteDocument);


        /// <summary>
        /// Unlike Open, most parameters are typed values with DefaultParameterValue, so an omitted
        /// one is filled in by the compiler with the value written here, not sent as missing.
        /// Example: ExportAsFixedFormat(path, wdExportFormatPDF) passes OpenAfterExport false,
        /// OptimizeFor 0, Range 0, From 1, To 1, Item 0, IncludeDocProps false, KeepIRM true,
        /// CreateBookmarks 0, DocStructureTags true, BitmapMissingFonts true, UseISO19005_1 false,
        /// and Type.Missing for FixedFormatExtClassPtr. OutputFileName is marshalled as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(552)]
        void ExportAsFixedFormat(
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            string OutputFileName, 
            [System.Runtime.InteropServices.In]
             Microsoft.Office.Interop.Word.WdExportFormat ExportFormat,
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(false)]
            bool OpenAfterExport, 
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint)]
            Microsoft.Office.Interop.Word.WdExportOptimizeFor OptimizeFor, 
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(Microsoft.Office.Interop.Word.WdExportRange.wdExportAllDocument)]
            Microsoft.Office.Interop.Word.WdExportRange Range, 
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(1)]
            int From, 
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(1)]
            int To, 
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(Microsoft.Office.Interop.Word.WdExportItem.wdExportDocumentContent)]
            Microsoft.Office.Interop.Word.WdExportItem Item,
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(false)]
            bool IncludeDocProps,
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(true)]
            bool KeepIRM, 
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(Microsoft.Office.Interop.Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks)]
            Microsoft.Office.Interop.Word.WdExportCreateBookmarks CreateBookmarks,
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(true)]
            bool DocStructureTags,  
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(true)]
            bool BitmapMissingFonts, 
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.DefaultParameterValue(false)]
            bool UseISO19005_1, 
            [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Optional,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object FixedFormatExtClassPtr);
        #endregion
    }

    /// <summary>
    /// The Word application as created by the program: CoClass lets "new Application()" start Word
    /// through its CLSID (000209FF), the same one ApercuViewModel uses.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.Guid("00020970-0000-0000-C000-000000000046"),
    System.Runtime.InteropServices.CoClass(typeof(ApplicationClass))]
    public interface Application : _Application {
    }

    /// <summary>
    /// Declares no members of its own: the object created through this class is used only through
    /// the Application interface, and the cast to that interface makes the runtime query the COM
    /// object for it.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.Guid("000209FF-0000-0000-C000-000000000046")]
    public class ApplicationClass {
    }

    /// <summary>
    /// A Word document, as returned by Documents.Open.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.Guid("0002096B-0000-0000-C000-000000000046")]
    public interface Document : _Document {
    }
}
