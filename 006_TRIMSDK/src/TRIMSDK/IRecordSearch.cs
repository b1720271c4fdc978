/*
 * Declares the dual COM interface for a record query, whose results are read one at a time through
 * GetNext or all together through GetRecords.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace TRIMSDK
{
   // Dispatch interface IRecordSearch
   [ComImport, Guid( "8a354586-6bcb-11d3-b273-00a0c9fc3dc0" ), InterfaceType( ComInterfaceType.InterfaceIsDual )]
   [ TypeLibType( TypeLibTypeFlags.FDispatchable ) ]
   public interface IRecordSearch
   {
      // methods
      [DispId( 2001 )]
      [return: MarshalAs( UnmanagedType.Interface )]
      Record GetNext();

      [DispId( 2003 )]
      [return: MarshalAs( UnmanagedType.Interface )]
      Records GetRecords();

      [DispId( 2004 )]
      bool EditQueryUI(
         [In] int ParentHWND );

      /// <summary>
      /// When the argument is omitted, the filter is cleared with sfAll, the enum's zero value.
      /// </summary>
      [DispId( 2100 )]
      void FilterClear(
         [In] sfSearchFilterTypes FilterToClear = sfSearchFilterTypes.sfAll );

      /// <summary>
      /// Recursive defaults to true when left out.
      /// </summary>
      [DispId( 3038 )]
      bool AddLocationClause(
         [In] [MarshalAs( UnmanagedType.Interface )] Location LocationToSearchFor,
         [In] ltSearchLocationType SearchLocationType,
         [In] bool Recursive = true );
   }
}   // namespace TRIMSDK
