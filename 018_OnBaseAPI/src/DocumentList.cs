namespace OnBaseAPI
{
    /// <summary>
    /// DocumentList is an subclass of the KeyedCollection that supports easy add and find.
    /// The collection keys on ID, so:
    ///if (d != null){ // d is of type Document
    ///  docList.TryAddItem(d);
    ///};
    /// </summary>
    public class DocumentList : KeyedList<Document>{}
}
