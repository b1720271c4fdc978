// Compile-only stand-ins for the COM classes of the records system's COM SDK (TRIMSDK), with the
// members that 006's LorreLor calls. Creating a COM class aborts Mono, so this path is built and
// followed through the code, never run; LorreLor_net over HP.HPTRIM.SDK is the path that runs here.
namespace TRIMSDK
{
    public interface Database : IDatabase { }

    public interface Databases
    {
        int Count { get; }
        Database Item(int index);
        Database ChooseOneUI(int parentHwnd);
    }

    public interface Record : IRecord { }

    public interface Records
    {
        int Count { get; }
        Record Item(int index);
        Record ChooseOneUI(int parentHwnd);
        Records ChooseManyUI(int parentHwnd);
    }

    public interface RecordSearch : IRecordSearch { }

    public interface RecordType
    {
        string Name { get; }
    }

    public interface RecordTypes
    {
        void SelectAll();
        void SetFilter(rfRecordTypeFilter filter);
        RecordType ChooseOneUI(int parentHwnd);
    }

    public interface Location
    {
        int Uri { get; }
        string FormattedName { get; }
    }

    public interface InputDocument
    {
        void SetAsFile(string fileName);
    }

    public interface OfflineRecords
    {
        void Start();
        void SelectNone();
        void SelectAll();
        OfflineRecord Next();
    }

    public interface OfflineRecord
    {
        string FullFileName { get; }
        bool IsADocument { get; }
        Record Record { get; }
    }
}
