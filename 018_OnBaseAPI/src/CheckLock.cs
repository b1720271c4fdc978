/*
 * Holds the outcome of a check-out and lock attempt. Both statuses start as Undefined, and the two
 * boolean properties report success only for Succeeded and LockObtained.
 */
namespace OnBaseAPI
{
    public class CheckLock
    {
        public CheckOutStatus checkOutStatus { get; set; }
        public LockStatus lockStatus { get; set; }
        public string lockedByUser { get; set; }
        public CheckLock()
        {
            checkOutStatus = CheckOutStatus.Undefined;
            lockStatus = LockStatus.Undefined;
        }

        public bool CheckedOutSucceeded { get { return this.checkOutStatus == CheckOutStatus.Succeeded; } }
        public bool LockSucceeded { get { return this.lockStatus == LockStatus.LockObtained; } }
     }
}
