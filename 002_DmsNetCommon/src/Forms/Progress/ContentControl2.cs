/*
 * Shows string content trimmed with a trailing "..." so that it fits the control's width, and
 * keeps the full text aside. Size changes and content changes both run FitContentText. That method
 * rebuilds the displayed text from OriginalText each time, so widening the control brings back
 * characters that were trimmed earlier.
 */
using System;
using System.Windows.Controls;

namespace DmsNetCommon.Forms.Progress
{
    public class ContentControl2 : ContentControl
    {

        // https://stackoverflow.com/questions/24081716/trim-content-of-label-to-fit-its-width
        // 
        private string OriginalText = null;

        public ContentControl2()
        {
            SizeChanged += FitContentText;
            ContentChanged += FitContentText;
        }

        public event EventHandler ContentChanged;

        /// <summary>
        /// Cleared while FitContentText writes the trimmed text back, so that write neither
        /// replaces OriginalText nor starts another fit.
        /// </summary>
        bool bContentChangeAndFit = true;

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            if ((ContentChanged != null) && bContentChangeAndFit)
            {
                OriginalText = newContent as string;

                ContentChanged?.Invoke(this, new EventArgs());
            }
        }

        private void FitContentText(object sender, EventArgs e)
        {
            if (Content is string)
            {
                if (OriginalText == null) OriginalText = Content as string;

                string newContent = OriginalText;

                var availableWidth = ActualWidth - Padding.Left - Padding.Right;

                if (RequiredWidth(newContent) > availableWidth)
                {
                    var requiredWidth = -1.0;
                    // Drops one character per pass until the text plus "..." fits; for "Document"
                    // it tries "Documen...", then "Docume...", and so on. Text shorter than two
                    // characters returns and leaves Content unchanged.
                    do
                    {
                        if (newContent.Length < 2) return;

                        newContent = newContent.Substring(0, newContent.Length - 1);

                        requiredWidth = RequiredWidth(newContent + "...");
                    }
                    while (requiredWidth > availableWidth);

                    newContent += "...";
                }

                bContentChangeAndFit = false;
                Content = newContent;
                bContentChangeAndFit = true;
            }
        }

        /// <summary>
        /// Measures the text with the control's own font family, style, weight, stretch and size;
        /// padding is subtracted by the caller.
        /// </summary>
        private double RequiredWidth(string text)
        {
            var formattedText = new System.Windows.Media.FormattedText(
                    text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection,
                    new System.Windows.Media.Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                    FontSize,
                    Foreground,
                    new System.Windows.Media.NumberSubstitution()
                );

            return formattedText.Width;
        }
    }
}
