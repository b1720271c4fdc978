/*
 * Carries a job, its argument and its result between Progressor and the progress dialog.
 */
using System.ComponentModel;


namespace NDEConnectorCore
{
    public class ProgressViewModel
    {
        
        public string LabelText { get; set; }
        public DoWorkEventHandler Job { get; set; }
        public object Parameters { get; set; }
        public object Result { get; set; }
    }
}
