/*
 * Location roles passed to IRecordSearch.AddLocationClause, numbered 0 to 4; ltCurrent is 0 and so
 * is the default.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace TRIMSDK
{
   // Enum ltSearchLocationType
   [Guid( "8a35477d-6bcb-11d3-b273-00a0c9fc3dc0" )]
   [TypeLibType( TypeLibTypeFlags.FDispatchable )]
   public enum ltSearchLocationType
   {
      ltCurrent = 0,
      ltHome = 1,
      ltOwner = 2,
      ltCreator = 3,
      ltCheckedOutTo = 4
   }
}   // namespace TRIMSDK
