/*
 * Builds a fixed-size dialog in code, with no designer, that collects four text values. Each value
 * is exposed through a property that reads and writes its text box directly. The caller sets the
 * properties before showing the dialog and reads them back after ShowDialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ECConnectorCore
{
	/// <summary>
	/// Asks for the REST URL, the user, the password and the OTDS URL of one plugin.
	/// </summary>
	public class PluginCredsDlg : Form
	{
		private readonly TextBox restUrl = new TextBox { Name = "RestUrl" };
		private readonly TextBox user = new TextBox { Name = "User" };
		/// <summary>
		/// Masks what is typed with the system password character; the Assword property still
		/// returns the plain text.
		/// </summary>
		private readonly TextBox assword = new TextBox { Name = "Assword", UseSystemPasswordChar = true };
		private readonly TextBox otdsUrl = new TextBox { Name = "OtdsUrl" };

		public string RestUrl { get { return restUrl.Text; } set { restUrl.Text = value; } }
		public string User { get { return user.Text; } set { user.Text = value; } }
		public string Assword { get { return assword.Text; } set { assword.Text = value; } }
		public string OtdsUrl { get { return otdsUrl.Text; } set { otdsUrl.Text = value; } }

		public PluginCredsDlg()
		{
			Text = Properties.Resources.DialogTitle;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(400, 175);
			// Labels and boxes are paired by index, so the two arrays must stay the same length
			// and order.
			string[] labels = { "REST URL", "User", "Password", "OTDS URL" };
			TextBox[] boxes = { restUrl, user, assword, otdsUrl };
			for (int i = 0; i < boxes.Length; i++)
			{
				// Rows are 30 pixels apart and each label sits 3 pixels below its box. For
				// example, row 2 puts the label at y 75 and its box at y 72.
				Controls.Add(new Label { Text = labels[i], Location = new Point(12, 15 + i * 30), Size = new Size(100, 20) });
				boxes[i].Location = new Point(120, 12 + i * 30);
				boxes[i].Size = new Size(268, 20);
				Controls.Add(boxes[i]);
			}
			var ok = new Button { Name = "OK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 140) };
			var cancel = new Button { Name = "Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(313, 140) };
			Controls.Add(ok);
			Controls.Add(cancel);
			// Enter presses OK and Escape presses Cancel; each button's DialogResult closes the
			// form with that result.
			AcceptButton = ok;
			CancelButton = cancel;
		}
	}
}
