/*
 * A WPF Label that shortens its string content and appends "..." so it fits the available width.
 * It fits again whenever its size or content changes. The full text is kept in OriginalText, so
 * widening the label brings back more characters. A flag stops the label's own write of the
 * shortened text from being taken as new original text.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Media;
using System.Globalization;

namespace BoxConnector
{
  public class Label2 : Label
  {
    /// <summary>
    /// Full, untrimmed text. It stays null until the first content change or fit, and becomes null
    /// again if non-string content is set.
    /// </summary>
    private string OriginalText = null;
    /// <summary>
    /// Set to false while FitContentText writes the shortened text, so OnContentChanged does not
    /// overwrite OriginalText with it or start another fit.
    /// </summary>
    private bool bContentChangeAndFit = true;

    public Label2()
    {
      this.SizeChanged += new SizeChangedEventHandler(FitContentText);
      // The label handles its own event, so every outside content change leads to a fit.
      ContentChanged += new EventHandler(FitContentText); // -V3083
    }
    protected override void OnContentChanged(object oldContent, object newContent)
    {
      base.OnContentChanged(oldContent, newContent);

      if((ContentChanged != null) && bContentChangeAndFit) {
        OriginalText = newContent as string;
        ContentChanged(this, new EventArgs());
      }
    }
    /// <summary>
    /// To get delegates for implementing event handlers that respond to changes 
    /// in a content control's content, implement the answer in
    /// https://stackoverflow.com/questions/1718287/add-a-changevent-to-a-wpf-content-control
    /// </summary>
    public event EventHandler ContentChanged;

    // declare the method that 
    // will be added to the event inside the constructor
    private void FitContentText(object sender, EventArgs e)
    {
      if(Content is string) {
        if(OriginalText == null)
          OriginalText = Content as string;

        string text = OriginalText;
        // Padding is taken off the width, since the text cannot use that space.
        var availableWidth = ActualWidth - Padding.Left - Padding.Right;

        if(RequiredWidth(text) > availableWidth) {
          var resultWidth = -1.0;
          // Removes one character at a time and measures with "..." added until it fits. Example:
          // "Quarterly" goes to "Quarterl...", then "Quarter...", and so on. If fewer than two
          // characters remain, it returns and leaves the content as it was.
          do {
            if(text.Length < 2)
              return;
            text = text.Substring(0, text.Length - 1);
            resultWidth = RequiredWidth(text + "...");
          } while(resultWidth > availableWidth);
          text = text + "...";
        }
        bContentChangeAndFit = false;
        Content = text;
        bContentChangeAndFit = true;
      }
    }

    private double RequiredWidth(string text)
    {
      // Measures with the label's current font settings, culture and flow direction, so the result
      // matches how the text will be drawn.
      var formattedText = new FormattedText(text,
                                             CultureInfo.CurrentCulture,
                                             FlowDirection,
                                             new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                                             FontSize,
                                             Foreground,
                                             new NumberSubstitution());
      return formattedText.Width;
    }
  }
}
