/*
 * Shows a document's properties as a read-only rich-text sheet: an optional file-name heading, an
 * optional description and one row per key/value pair. Callers set FileName, Description,
 * Properties and LayoutType before the form loads, because content is built in the Load handler
 * and rebuilt on each resize of the text box. The Horizontal layout writes a raw RTF table sized
 * from the control width, while the Vertical layout appends formatted runs directly. The window
 * position and size are restored from application settings on load and saved again on closing.
 */
using DmsNetCommon.Conversions;
using DmsNetCommon.DisplayScaling;
using DmsNetCommon.IconHelper;
using DmsNetCommon.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace DmsNetCommon.Forms
{
  public class DocPropertiesForm : Form
  {
    #region Window Manipulation Functions
    /// <summary>
    /// Win32 call used after each render to hide the blinking caret in the display-only text box.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern Int32 HideCaret(IntPtr hwnd);
    #endregion Window Manipulation Functions

    public string FileName { get; set; }
    public string Description { get; set; }
    public List<KeyValuePair<string, string>> Properties;
    /// <summary>
    /// ScrollablePanel has the same underlying value as Vertical, so it selects the appended-text
    /// branch of RenderProperties.
    /// </summary>
    public enum LayoutTypes {Vertical, Horizontal, ScrollablePanel = Vertical }
    public LayoutTypes LayoutType { get; set; }
    /// <summary>
    /// Set for the length of a render so that resize events raised while the text box is rebuilt do
    /// not start a nested render.
    /// </summary>
    private bool RenderingInProcess { get; set; }

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Button buttonClose;
    private RichTextBoxEx richTextBox1;

    /// <summary>
    /// The icon is the only setting taken here; the displayed data comes from the public members,
    /// which are read later at Load time.
    /// </summary>
    public DocPropertiesForm(IconName iconName)
    {
      Properties = new List<KeyValuePair<string, string>>();
      LayoutType = LayoutTypes.Horizontal;
      RenderingInProcess = false;

      InitializeComponent();

      this.Text = Resources.ResourceManager.GetString("DocumentProperties_Title");
      buttonClose.Text = Resources.ResourceManager.GetString("DocumentProperties_BtnClose");

      // The resource is looked up by the enum member's name, so each IconName value needs an Icon
      // resource with exactly that name.
      string IconName = Enum.GetName(typeof(IconName), iconName);
      Icon = (System.Drawing.Icon)(Resources.ResourceManager.GetObject(IconName));

    }

    #region Overrides

    private void DocPropertiesForm_Loaded(object sender, EventArgs e)
    {
      // Both stored values must be non-empty; until the first close has saved them, the designer's
      // size and position are kept.
      if (!Settings.Default.DocumentProperties_Location.IsEmpty && !Settings.Default.DocumentProperties_Size.IsEmpty)
      {
        ScalingManagement.RestoreFormSizeAndLocation(this, Settings.Default.DocumentProperties_Location, Settings.Default.DocumentProperties_Size);
      }

      RenderProperties();
    }

    /// <summary>
    /// Table cell boundaries are computed from the control width, so the content is rebuilt
    /// whenever the width changes.
    /// </summary>
    private void richTextBox1_SizeChanged(object sender, EventArgs e)
    {
      RenderProperties();
    }

    private static string EscapeRtf(string text)
    {
      // Backslashes are doubled first so that the backslashes added for braces are not doubled
      // again; "a{b}" becomes "a\{b\}".
      if (text == null) return text;
      return text.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}");
    }

    private void RenderProperties()
    {
      // A call that arrives during a render returns at once instead of clearing the box halfway
      // through.
      if (RenderingInProcess) return;
      RenderingInProcess = true;


      richTextBox1.Clear();
      richTextBox1.SelectionIndent = 20;
      richTextBox1.SelectionRightIndent = 20;

      if (LayoutType == LayoutTypes.Horizontal)
      {
        // Cell right edges in twips at 15 twips per pixel, with the width divided by 3 first; a
        // 301-pixel box gives 100, so w1 = 1500 (first third) and w2 = 4500 (full width).
        int w1 = 15 * (richTextBox1.Width / 3);
        int w2 = 45 * (richTextBox1.Width / 3);
        StringBuilder sb = new StringBuilder();
        sb.Append(@"{\rtf1 ");
        string fontName = System.Drawing.SystemFonts.DialogFont.FontFamily.Name;
        // RTF \fs counts half-points: a 9 pt dialog font gives size 18, s2 = "27" (13.5 pt) for
        // the file name and s3 = "22" (11 pt) for the other text.
        uint size = (uint)(2 * System.Drawing.SystemFonts.DialogFont.SizeInPoints);
        string s2 = (1.5 * size).ToString();
        string s3 = ((uint)(size + 4)).ToString();
        string fonttbl = @"{\fonttbl{\f0\fnil\fcharset1 " + fontName + ";}}";
        sb.Append(fonttbl);
        string white = string.Format(@"\red{0}\green{1}\blue{2}", 255, 255, 255);
        string gray = string.Format(@"\red{0}\green{1}\blue{2}", SystemColors.GrayText.R.ToString(), SystemColors.GrayText.G.ToString(), SystemColors.GrayText.B.ToString());
        // Colour index 0 is the automatic colour (nothing before the first semicolon), 1 is white
        // for the cell borders (\brdrcf1) and 2 is the system gray used for keys (\cf2).
        string colortbl = @"{\colortbl ;" + white + ";" + gray + ";}";
        sb.Append(colortbl);

        if (!String.IsNullOrWhiteSpace(FileName))
        {
          // Single-cell heading row, 900 twips high, spanning the full width w2 and vertically
          // centred.
          sb.Append(@"\trowd\trgaph150\trrh900 \trbrdrl\brdrs\brdrw10\brdrcf1 \trbrdrt\brdrs\brdrw10\brdrcf1 \trbrdrr\brdrs\brdrw15\brdrcf1 \trbrdrb\brdrs\brdrw10\brdrcf1");
          string sbrdr = string.Format(@"\clbrdrl\brdrw10\brdrs\brdrcf1\clbrdrt\brdrw15\brdrs\brdrcf1\clbrdrr\brdrw15\brdrs\brdrcf1\clbrdrb\brdrw15\brdrs\brdrcf1 \clvertalc \cellx{0}", w2);
          sb.Append(sbrdr);
          string content = @"\intbl \f0\fs" + s2 + " " + EscapeRtf(FileName) + @" \cell \row";
          sb.Append(content);
        }

        if (!String.IsNullOrWhiteSpace(Description))
        {
          sb.Append(@"\trowd\trgaph150\trrh450 \trbrdrl\brdrs\brdrw10\brdrcf1 \trbrdrt\brdrs\brdrw10\brdrcf1 \trbrdrr\brdrs\brdrw15\brdrcf1 \trbrdrb\brdrs\brdrw10\brdrcf1");
          string sbrdr = string.Format(@"\clbrdrl\brdrw10\brdrs\brdrcf1\clbrdrt\brdrw15\brdrs\brdrcf1\clbrdrr\brdrw15\brdrs\brdrcf1\clbrdrb\brdrw15\brdrs\brdrcf1 \clvertalc \cellx{0}", w2);
          sb.Append(sbrdr);
          string content = @"\intbl \f0\fs" + s3 + " " + EscapeRtf(Description) + @"\n \cell \row";
          sb.Append(content);
        }

        // Empty single-cell row that separates the heading rows from the property rows.
        sb.Append(@"\trowd\trgaph150\trrh450 \trbrdrl\brdrs\brdrw10\brdrcf1 \trbrdrt\brdrs\brdrw10\brdrcf1 \trbrdrr\brdrs\brdrw15\brdrcf1 \trbrdrb\brdrs\brdrw10\brdrcf1");
        {
          string sbrdr = string.Format(@"\clbrdrl\brdrw10\brdrs\brdrcf1\clbrdrt\brdrw15\brdrs\brdrcf1\clbrdrr\brdrw15\brdrs\brdrcf1\clbrdrb\brdrw15\brdrs\brdrcf1 \clvertalc \cellx{0}", w2);
          sb.Append(sbrdr);
          string content = @"\intbl \f0\fs" + s3 + @" \cell \row";
          sb.Append(content);
        }

        // Each pair is a two-cell row: the first cell ends at w1 and the second at w2.
        foreach (var kvp in Properties)
        {
          sb.Append(@"\trowd\trgaph150\trrh450 \trbrdrl\brdrs\brdrw10\brdrcf1 \trbrdrt\brdrs\brdrw10\brdrcf1 \trbrdrr\brdrs\brdrw15\brdrcf1 \trbrdrb\brdrs\brdrw10\brdrcf1");
          string sbrdr1 = string.Format(@"\clbrdrl\brdrw10\brdrs\brdrcf1\clbrdrt\brdrw15\brdrs\brdrcf1\clbrdrr\brdrw15\brdrs\brdrcf1\clbrdrb\brdrw15\brdrs\brdrcf1\cellx{0}", w1);
          sb.Append(sbrdr1);
          string sbrdr2 = string.Format(@"\clbrdrl\brdrw10\brdrs\brdrcf1\clbrdrt\brdrw15\brdrs\brdrcf1\clbrdrr\brdrw15\brdrs\brdrcf1\clbrdrb\brdrw15\brdrs\brdrcf1\cellx{0}", w2);
          sb.Append(sbrdr2);
          string content;
          // In a right-to-left UI culture the order is swapped, so the value fills the first cell
          // and the gray key fills the second.
          if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            content = @"\intbl \f0\fs" + s3 + @"\cf2 " + EscapeRtf(kvp.Value) + @" \cell \f0\fs" + s3 + @"\cf0 " + EscapeRtf(kvp.Key) + @" \cell \row";
          else
            content = @"\intbl \f0\fs" + s3 + @"\cf2 " + EscapeRtf(kvp.Key) + @" \cell \f0\fs" + s3 + @"\cf0 " + EscapeRtf(kvp.Value) + @" \cell \row";
          sb.Append(content);
        }

        sb.Append(@"\pard");
        sb.Append(@"}");

        string result = sb.ToString().GetRtfUnicodeEscapedString();
        richTextBox1.Rtf = result;
      }
      else
      {
        // Vertical layout: text is inserted at the selection with SelectionFont and SelectionColor
        // set first, so each inserted run takes that formatting.
        Font InfoFont = new Font(SystemFonts.DialogFont.Name, SystemFonts.DialogFont.SizeInPoints + 4, FontStyle.Regular);
        Font RegularFont = new Font(SystemFonts.DialogFont.Name, SystemFonts.DialogFont.SizeInPoints + 2, FontStyle.Regular);
        Font BoldFont = new Font(SystemFonts.DialogFont.Name, SystemFonts.DialogFont.SizeInPoints + 2, FontStyle.Regular);

        if (!String.IsNullOrWhiteSpace(FileName))
        {
          richTextBox1.AppendText("\n\n");
          richTextBox1.SelectionFont = InfoFont;
          richTextBox1.SelectedText = FileName;
          richTextBox1.AppendText("\n\n");
        }

        if (!String.IsNullOrWhiteSpace(Description))
        {
          richTextBox1.SelectionFont = RegularFont;
          richTextBox1.SelectedText = Description;
          richTextBox1.AppendText("\n\n");
        }

        foreach (var kvp in Properties)
        {
          string key = kvp.Key + "\n";
          string value = kvp.Value + "\n";
          
          richTextBox1.SelectionFont = BoldFont;
          richTextBox1.SelectionColor = SystemColors.GrayText;
          richTextBox1.SelectedText = key;
          richTextBox1.SelectionFont = RegularFont;
          richTextBox1.SelectionColor = richTextBox1.ForeColor;
          richTextBox1.SelectedText = value;
          richTextBox1.AppendText("\n");
        }
      }

      // Runs after either layout so that the box never shows a caret and cannot be edited.
      HideCaret(richTextBox1.Handle);
      richTextBox1.ReadOnly = true;
      richTextBox1.Update();

      RenderingInProcess = false;
    }

    /// <summary>
    /// Reads the size and location through ScalingManagement and saves them, so the next Load can
    /// restore them.
    /// </summary>
    private void DocPropertiesForm_Closing(object sender, FormClosingEventArgs e)
    {
      System.Drawing.Point location;
      System.Drawing.Size size;
      ScalingManagement.GetSizeAndLocationToStore(this, out location, out size);
      Settings.Default.DocumentProperties_Location = location;
      Settings.Default.DocumentProperties_Size = size;
      Settings.Default.Save();
    }

    #endregion Overrides

    /// <summary>
    /// The text box never keeps focus; entering it passes focus to the Close button, which is also
    /// the AcceptButton.
    /// </summary>
    private void richTextBox1_Enter(object sender, EventArgs e)
    {
      this.buttonClose.Focus();
    }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocPropertiesForm));
      this.richTextBox1 = new DmsNetCommon.Forms.RichTextBoxEx();
      this.buttonClose = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // richTextBox1
      // 
      resources.ApplyResources(this.richTextBox1, "richTextBox1");
      this.richTextBox1.Name = "richTextBox1";
      this.richTextBox1.TabStop = false;
      this.richTextBox1.SizeChanged += new System.EventHandler(this.richTextBox1_SizeChanged);
      this.richTextBox1.Enter += new System.EventHandler(this.richTextBox1_Enter);
      // 
      // buttonClose
      // 
      resources.ApplyResources(this.buttonClose, "buttonClose");
      this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.UseVisualStyleBackColor = true;
      // 
      // DocPropertiesForm
      // 
      this.AcceptButton = this.buttonClose;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.richTextBox1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DocPropertiesForm";
      this.ShowInTaskbar = false;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DocPropertiesForm_Closing);
      this.Load += new System.EventHandler(this.DocPropertiesForm_Loaded);
      this.ResumeLayout(false);

		}
		#endregion Windows Form Designer generated code
    
  }
}
