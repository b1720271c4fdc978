/*
 * Folder kinds requested through IDatabase.GetTRIMFolder, numbered without gaps from 0 to 34, so
 * each value crosses the COM boundary as its integer. The numbers must stay in step with the type
 * library, because changing one would make GetTRIMFolder return a different folder.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace TRIMSDK
{
   // Enum tftTrimPathType
   [Guid( "8a3544f7-6bcb-11d3-b273-00a0c9fc3dc0" )]
   [TypeLibType( TypeLibTypeFlags.FDispatchable )]
   public enum tftTrimPathType
   {
      /// <summary>
      /// tftCalendar is 0, the enum default, so an uninitialised tftTrimPathType field asks for the
      /// calendar folder.
      /// </summary>
      tftCalendar = 0,
      tftCaptions = 1,
      tftFileTypes = 2,
      tftUserDictionaries = 3,
      tftSomewhereForTempFiles = 4,
      tftFavorites = 5,
      tftClientDocumentCache = 6,
      tftWorkgroupDocumentCache = 7,
      tftRollingLogPath = 8,
      tftWorkgroupFileTypes = 9,
      tftAuditLog = 10,
      tftBillingLog = 11,
      tftQueueProcessingLogs = 12,
      tftThreadDataQueues = 13,
      tftServerLogs = 14,
      tftTopDrawerDB = 15,
      tftUserButtonBitmaps = 16,
      tftTopDrawerDocuments = 17,
      tftAppDataRootDir = 18,
      tftOutlookLogPath = 19,
      tftTopDrawerDocumentsObsName = 20,
      tftAsynchTransferToWGSPath = 21,
      tftGlobalSettingsFile = 22,
      tftWorkgroupConfigPath = 23,
      tftRenderOptionsPath = 24,
      tftTrimBinaries = 25,
      tftWorkgroupStreamingFolder = 26,
      tftWorkgroupPendingFolder = 27,
      tftUserConfigFiles = 28,
      tftSystemDictionaries = 29,
      tftStoreSubfolderMonitoring = 30,
      tftRenderConfigPath = 31,
      tftIsysIndexForTextExtraction = 32,
      tftWorkgroupPendingFailures = 33,
      tftWorkgroupPendingQuarantine = 34
   }
}   // namespace TRIMSDK
