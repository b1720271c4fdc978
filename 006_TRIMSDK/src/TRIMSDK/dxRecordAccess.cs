/*
 * Values 1 to 7 name the access kinds passed to IRecord.HasAccess; no member is 0, so
 * default(dxRecordAccess) matches no name.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace TRIMSDK
{
   // Enum dxRecordAccess
   [Guid( "8a35450c-6bcb-11d3-b273-00a0c9fc3dc0" )]
   [TypeLibType( TypeLibTypeFlags.FDispatchable )]
   public enum dxRecordAccess
   {
      dxViewDocument = 1,
      dxViewRecord = 2,
      dxUpdateDocument = 3,
      dxUpdateMetadata = 4,
      dxModifyAccess = 5,
      dxDeleteRecord = 6,
      dxAddContents = 7
   }
}   // namespace TRIMSDK
