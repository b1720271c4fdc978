/*
 * Bindable state for the progress dialog: label, percentage, range and endless flag, plus the job
 * delegate and its argument and result. Progressor and ProgressDialog pass these between them.
 * Only LabelText, Percentage and IsEndless raise change notifications; MinValue and MaxValue do
 * not.
 */
using System.ComponentModel;

namespace HPTrimConnectorCore
{
	public class ProgressViewModel : INotifyPropertyChanged
	{
		public string labelText;
		public string LabelText { 
			get
			{
				return labelText;
			}
			set
			{
				labelText = value;
				RaisePropertyChangedEvent("LabelText");
			}
		}

		private int percentage = 0;
		private int minValue = 0;
		private int maxValue = 0;

		private bool isEndless = false;
		
		public DoWorkEventHandler Job { get; set; }

		// Parameters required in the background task
		public object Parameters { get; set; }
		public object Result { get; set; }
		
		public int Percentage
		{
			get
			{
				return percentage;
			}
			set
			{
				// Maps a 0 to 100 input into the min to max range, then clamps to 0 to 100. For
				// example, min 20, max 60 and value 50 give 20 + 0.5 × 40 = 40; with min and max
				// both 0 the result is always 0.
				percentage = (int)(minValue + ((value / 100.0f) * (maxValue - minValue)));

				if (percentage > 100) percentage = 100;
				if (percentage < 0) percentage = 0;

				RaisePropertyChangedEvent("Percentage");
			}
		}

		public int MinValue { 
			get 
			{
				return minValue;
			} set 
			{
				 minValue = value;
			} 
		}

		public int MaxValue {
			get
			{
				return maxValue;
			}
			set
			{
				maxValue = value;
			} 
		}

		public bool IsEndless
		{
			get
			{
				return isEndless;
			}
			set
			{
				isEndless = value;
				RaisePropertyChangedEvent("IsEndless");
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Does nothing when no one is subscribed.
		/// </summary>
		protected void RaisePropertyChangedEvent(string propertyName)
		{
			if (null != PropertyChanged)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion INotifyPropertyChanged Members
	}
}
