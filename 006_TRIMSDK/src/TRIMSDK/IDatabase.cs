/*
 * Declares the dual COM interface for a database session. It covers Connect and Disconnect,
 * factories for records, searches, record types and offline records, cache refresh, folder lookup,
 * and status properties. Because the interface is dual, early-bound calls go through the vtable in
 * declaration order, so members must not be reordered or inserted even though each one carries its
 * DispId.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace TRIMSDK
{
   // Dispatch interface IDatabase
   [ComImport, Guid( "8a354547-6bcb-11d3-b273-00a0c9fc3dc0" ), InterfaceType( ComInterfaceType.InterfaceIsDual )]
   [ TypeLibType( TypeLibTypeFlags.FDispatchable ) ]
   public interface IDatabase
   {
      // methods
      [DispId( 1106 )]
      [return: MarshalAs( UnmanagedType.Interface )]
      Record GetRecord(
         [In] [MarshalAs( UnmanagedType.Struct )] object LookForValue );

      /// <summary>
      /// RecordType crosses the COM boundary as an interface pointer.
      /// </summary>
      [DispId( 1306 )]
      [return: MarshalAs( UnmanagedType.Interface )]
      Record NewRecord(
         [In] [MarshalAs( UnmanagedType.Interface )] RecordType RecordType );

      [DispId( 1338 )]
      [return: MarshalAs( UnmanagedType.Interface )]
      RecordSearch NewRecordSearch();

      [DispId( 1510 )]
      [return: MarshalAs( UnmanagedType.Interface )]
      RecordTypes MakeRecordTypes();

      [DispId( 2000 )]
      void Connect();

      [DispId( 2001 )]
      void Disconnect();

      /// <summary>
      /// Both arguments have defaults, btyUnknown and 0. Here ObjectUri is a 32-bit int;
      /// RefreshCache64 passes it as a VARIANT instead and declares no defaults.
      /// </summary>
      [DispId( 2013 )]
      void RefreshCache(
         [In] btyBaseObjectTypes ObjectType = btyBaseObjectTypes.btyUnknown,
         [In] int ObjectUri = 0 );

	  [DispId( 2032 )]
	  void RefreshCache64(
		  [ In ] btyBaseObjectTypes ObjectType,
		  [ In, MarshalAs( UnmanagedType.Struct ) ] object ObjectUri );

      [DispId( 1575 )]
      [return: MarshalAs( UnmanagedType.Interface )]
      OfflineRecords MakeOfflineRecords();

      /// <summary>
      /// AsIfInsideAService defaults to false, and the folder path comes back as a BSTR that the
      /// marshaler turns into a string.
      /// </summary>
      [DispId( 2061 )]
      [return: MarshalAs( UnmanagedType.BStr )]
      string GetTRIMFolder(
         [In] tftTrimPathType PathType,
         [In] bool AsIfInsideAService = false );

      // properties
      [DispId( 1 )]
      string ErrorMessage
      {
         [DispId( 1 )]
         [return: MarshalAs( UnmanagedType.BStr )]
         get;
      }

      [DispId( 13406 )]
      Location CurrentUser
      {
         [DispId( 13406 )]
         [return: MarshalAs( UnmanagedType.Interface )]
         get;
      }

      /// <summary>
      /// Id is the only property here with a setter; the others are read-only.
      /// </summary>
      [DispId( 13402 )]
      string Id
      {
         [DispId( 13402 )]
         [return: MarshalAs( UnmanagedType.BStr )]
         get;
         [DispId( 13402 )]
         [param: In]
         [param: MarshalAs( UnmanagedType.BStr )]
         set;
      }

      [DispId( 13405 )]
      bool IsConnected
      {
         [DispId( 13405 )]
         get;
      }

      [DispId( 13403 )]
      bool IsDefault
      {
         [DispId( 13403 )]
         get;
      }

      [DispId( 13404 )]
      bool IsValid
      {
         [DispId( 13404 )]
         get;
      }

      [DispId( 13401 )]
      string Name
      {
         [DispId( 13401 )]
         [return: MarshalAs( UnmanagedType.BStr )]
         get;
      }
   }
}   // namespace TRIMSDK
