namespace HPTrim
{
   /// <summary>
   /// Identifies a record for the wrapper API: its number (ItemID) in the database (DatabaseID) that holds it.
   /// </summary>
   public class DocId
   {
      public DocId( string itemId, string databaseId )
      {
         ItemID = itemId;
         DatabaseID = databaseId;
      }

      public string ItemID { get; private set; }

      public string DatabaseID { get; private set; }
   }
}
