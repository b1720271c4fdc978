/*
 * Filter categories for IRecordSearch.FilterClear, numbered 0 to 7; sfAll, the value 0, is that
 * method's default argument.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace TRIMSDK
{
   // Enum sfSearchFilterTypes
   [Guid( "8a354783-6bcb-11d3-b273-00a0c9fc3dc0" )]
   [TypeLibType( TypeLibTypeFlags.FDispatchable )]
   public enum sfSearchFilterTypes
   {
      sfAll = 0,
      sfRecordType = 1,
      sfClass = 2,
      sfDisposition = 3,
      sfFinalized = 4,
      sfFileType = 5,
      sfDateRegistered = 6,
      sfSubselect = 7
   }
}   // namespace TRIMSDK
