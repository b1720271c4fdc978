/*
 * Record-type filter codes numbered without gaps from 0 to 15, tagged with a type library GUID so
 * each value crosses COM as its integer. rfAll is 0 and therefore the default.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace TRIMSDK
{
   // Enum rfRecordTypeFilter
   [Guid( "8a354778-6bcb-11d3-b273-00a0c9fc3dc0" )]
   [TypeLibType( TypeLibTypeFlags.FDispatchable )]
   public enum rfRecordTypeFilter
   {
      rfAll = 0,
      rfElectronic = 1,
      rfAllForCreate = 2,
      rfElectronicForCreate = 3,
      rfAllForCreateNoManual = 4,
      rfElectronicForCreateNoManual = 5,
      rfSuitableForNumberingBy = 6,
      rfForRecordSearch = 7,
      rfOdmaCreateDirect = 8,
      rfFolderToCreate = 9,
      rfFolderToCreateElectronic = 10,
      rfRecordWithinClassification = 11,
      rfRecordWithinClassificationElectronic = 12,
      rfDefaultForBlueprint = 13,
      rfCreateFromBlueprint = 14, 
      /// <summary>
      /// C# allows the trailing comma here, and it adds no member.
      /// </summary>
      rfCreateAuthorityRecord = 15,

   }
}   // namespace TRIMSDK
