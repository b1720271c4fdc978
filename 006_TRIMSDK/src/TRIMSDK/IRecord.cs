/*
 * Declares the dual COM interface for one record. It covers verifying and saving, an access check,
 * property and document-setting dialogs, and content transfer through GetDocument, SetDocument and
 * UndoCheckout. Its properties describe checkout state, the container, the finalisation date,
 * extension, number, suggested file name and title. Member order is the vtable order for
 * early-bound calls, so it has to match the type library.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace TRIMSDK
{
   // Dispatch interface IRecord
   [ComImport, Guid( "8a354566-6bcb-11d3-b273-00a0c9fc3dc0" ), InterfaceType( ComInterfaceType.InterfaceIsDual )]
   [ TypeLibType( TypeLibTypeFlags.FDispatchable ) ]
   public interface IRecord
   {
      // methods
      [DispId( 1004 )]
      bool Verify(
         [In] bool FailOnWarning = false );

      [DispId( 1005 )]
      void Save();

      /// <summary>
      /// ParentHWND is a 32-bit int, so a window handle held as an IntPtr has to be narrowed before
      /// the call.
      /// </summary>
      [DispId( 1006 )]
      bool PropertiesUI(
         [In] int ParentHWND );

      /// <summary>
      /// AccessLocation defaults to null, which marshals as a null interface pointer.
      /// </summary>
      [DispId( 1014 )]
      bool HasAccess(
         [In] dxRecordAccess AccessControlType,
         [In] [MarshalAs( UnmanagedType.Interface )] Location AccessLocation = null );

      /// <summary>
      /// Omitted arguments pass false and empty strings, and the result comes back as a BSTR
      /// string.
      /// </summary>
      [DispId( 2000 )]
      [return: MarshalAs( UnmanagedType.BStr )]
      string GetDocument(
         [In] [MarshalAs( UnmanagedType.BStr )] string OutputDocumentName,
         [In] bool CheckDocumentOut = false,
         [In] [MarshalAs( UnmanagedType.BStr )] string Comments = "",
         [In] [MarshalAs( UnmanagedType.BStr )] string SaveCheckoutPathAs = "" );

      /// <summary>
      /// Left out, MakeNewRevision and KeepBookedOut are false and Comments is empty.
      /// </summary>
      [DispId( 2001 )]
      bool SetDocument(
         [In] [MarshalAs( UnmanagedType.Interface )] InputDocument DocumentToAdd,
         [In] bool MakeNewRevision = false,
         [In] bool KeepBookedOut = false,
         [In] [MarshalAs( UnmanagedType.BStr )] string Comments = "" );

      [DispId( 2002 )]
      void UndoCheckout(
         [In] [MarshalAs( UnmanagedType.BStr )] string Comments = "" );

      /// <summary>
      /// ForceKeepCheckedOut defaults to true, the opposite of the KeepBookedOut default in
      /// SetDocument.
      /// </summary>
      [DispId( 2032 )]
      bool SetDocumentUI(
         [In] int ParentHWND,
         [In] [MarshalAs( UnmanagedType.BStr )] string DocumentName,
         [In] [MarshalAs( UnmanagedType.BStr )] string DialogTitle,
         [In] bool ForceKeepCheckedOut = true );

      // properties
      [DispId( 2 )]
      string ErrorMessage
      {
         [DispId( 2 )]
         [return: MarshalAs( UnmanagedType.BStr )]
         get;
      }

      [DispId( 6067 )]
      string CheckedOutPath
      {
         [DispId( 6067 )]
         [return: MarshalAs( UnmanagedType.BStr )]
         get;
      }

      [DispId( 6065 )]
      Location CheckedOutTo
      {
         [DispId( 6065 )]
         [return: MarshalAs( UnmanagedType.Interface )]
         get;
      }

      /// <summary>
      /// Container, DateFinalized and Title are the only settable properties; the rest are
      /// get-only.
      /// </summary>
      [DispId( 6050 )]
      Record Container
      {
         [DispId( 6050 )]
         [return: MarshalAs( UnmanagedType.Interface )]
         get;
         [DispId( 6050 )]
         [param: In]
         [param: MarshalAs( UnmanagedType.Interface )]
         set;
      }

      /// <summary>
      /// DateTime crosses COM as an OLE DATE under default interop marshalling.
      /// </summary>
      [DispId( 6031 )]
      DateTime DateFinalized
      {
         [DispId( 6031 )]
         get;
         [DispId( 6031 )]
         [param: In]
         set;
      }

      [DispId( 6068 )]
      string Extension
      {
         [DispId( 6068 )]
         [return: MarshalAs( UnmanagedType.BStr )]
         get;
      }

      [DispId( 6064 )]
      bool IsCheckedOut
      {
         [DispId( 6064 )]
         get;
      }

      [DispId( 6017 )]
      bool IsContainer
      {
         [DispId( 6017 )]
         get;
      }

      [DispId( 6060 )]
      bool IsElectronic
      {
         [DispId( 6060 )]
         get;
      }

      [DispId( 6002 )]
      string Number
      {
         [DispId( 6002 )]
         [return: MarshalAs( UnmanagedType.BStr )]
         get;
      }

      [DispId( 6166 )]
      string SuggestedFileName
      {
         [DispId( 6166 )]
         [return: MarshalAs( UnmanagedType.BStr )]
         get;
      }

      [DispId( 6003 )]
      string Title
      {
         [DispId( 6003 )]
         [return: MarshalAs( UnmanagedType.BStr )]
         get;
         [DispId( 6003 )]
         [param: In]
         [param: MarshalAs( UnmanagedType.BStr )]
         set;
      }
   }
}   // namespace TRIMSDK
