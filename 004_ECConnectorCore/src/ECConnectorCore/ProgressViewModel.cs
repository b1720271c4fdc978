/*
 * Holds the state a progress dialog binds to: label, percentage, endless flag, and the job with
 * its parameters and result.
 */
using System.ComponentModel;

namespace ECConnectorCore
{
	public class ProgressViewModel : INotifyPropertyChanged
	{
		#region members

		public string labelText;
		private int percentage;
		private int minValue;
		private int maxValue;
		private bool isEndless;

		#endregion

		#region properties

		public string LabelText
		{
			get { return labelText; }
			set
			{
				labelText = value;
				RaisePropertyChangedEvent("LabelText");
			}

		}

		public DoWorkEventHandler Job { get; set; }
		public object Parameters { get; set; }
		public object Result { get; set; }

		public int Percentage
		{
			get { return percentage; }
			set
			{
				// Maps a 0–100 input into the MinValue–MaxValue range, then clamps to 0–100; e.g.
				// Min 20, Max 60, value 50 gives 20 + 0.5*40 = 40. Set the bounds first, as they
				// raise no change event.
				percentage = (int)(minValue + (value / 100f) * (maxValue - minValue));
				if (percentage > 100)
					percentage = 100;
				if (percentage < 0)
					percentage = 0;
				RaisePropertyChangedEvent("Percentage");
			}
		}

		public int MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		public int MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		public bool IsEndless
		{
			get { return isEndless; }
			set
			{
				isEndless = value;
				RaisePropertyChangedEvent("IsEndless");
			}
		}
		#endregion

		#region events

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Names passed here must match the property names used in bindings.
		/// </summary>
		protected void RaisePropertyChangedEvent(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
