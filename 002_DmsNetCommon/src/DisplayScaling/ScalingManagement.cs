using System;
using System.Drawing;
using System.Windows.Forms;
using DmsNetCommon;

namespace DmsNetCommon.DisplayScaling
{
    /// <summary>
    /// Class ScalingManagement for the handling of display scaling solution.
    /// </summary>
    public static class ScalingManagement
    {
        /// <summary>
        /// Calculate the correct Location and Size for Form depending of display scaling settings..
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="formLocation">The form location.</param>
        /// <param name="formSize">The form size.</param>
        public static void RestoreFormSizeAndLocation(Form form, Point formLocation, Size formSize)
        {
            Graphics g = form.CreateGraphics();
            // The scale is relative to 96 DPI: 144 DPI gives 1.5, so a stored 100,200 becomes
            // 150,300. The horizontal DPI is used for both axes.
            float dpix = g.DpiX/96;

            // Adjust the location coordinates
            formLocation.X = (int)(dpix * formLocation.X);
            formLocation.Y = (int)(dpix * formLocation.Y);

            // When not in Normal state, the passed size is ignored and the restore bounds are
            // scaled instead.
            if (form.WindowState == FormWindowState.Normal)// if the form is in normal mode retrieve width and height from form data
            {
                // Adjust the size data
                formSize.Width = (int)(dpix * formSize.Width);
                formSize.Height = (int)(dpix * formSize.Height);
            }
            else
            {
                // retrieve width and height from form restore bounds (form is maximized, minimized or fullscreen)
                formSize.Width = (int)(dpix * form.RestoreBounds.Size.Width);
                formSize.Height = (int)(dpix * form.RestoreBounds.Size.Height);
            }

            // Adjust the location if the form would be placed outside the screen.
            Screen screenForPosition = Screen.FromPoint(formLocation);

            Rectangle rect = new Rectangle(formLocation, formSize);

            if (!screenForPosition.WorkingArea.Contains(rect))
            {
                // adjust in each direction if neccessary
                if (screenForPosition.WorkingArea.Left > rect.Left)
                    rect.X = screenForPosition.WorkingArea.Left;
                // A window wider than the working area is aligned to its left edge rather than its
                // right.
                if (screenForPosition.WorkingArea.Right < rect.Right)
                    if (rect.Width <= screenForPosition.WorkingArea.Width)
                        rect.X = screenForPosition.WorkingArea.Right - rect.Width;
                    else
                        rect.X = screenForPosition.WorkingArea.Left;
                if (screenForPosition.WorkingArea.Top > rect.Top)
                    rect.Y = screenForPosition.WorkingArea.Top;
                // Likewise, a taller window is aligned to the top.
                if (screenForPosition.WorkingArea.Bottom < rect.Bottom)
                    if (rect.Height <= screenForPosition.WorkingArea.Height)
                        rect.Y = screenForPosition.WorkingArea.Bottom - rect.Height;
                    else
                        rect.Y = screenForPosition.WorkingArea.Top;
            }

            // set the determined values to the form
            form.Location = rect.Location;
            form.Size = rect.Size;
        }

        /// <summary>
        /// Gets the size and location in normalized way (with display scaling 100%).
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="location">The location.</param>
        /// <param name="size">The size.</param>
        public static void GetSizeAndLocationToStore(Form form, out Point location, out Size size)
        {
            Graphics g = form.CreateGraphics();
            // This is the inverse of RestoreFormSizeAndLocation, storing values at 100% scaling.
            float dpix = g.DpiX / 96;

            // correct the location based on current scaling
            location = new Point
            {
                X = (int)(form.Location.X / dpix),  
                Y = (int)(form.Location.Y / dpix)
            };

            // correct the size based on current scaling
            size = new Size
            {
                Width = (int)(form.Size.Width / dpix),
                Height = (int)(form.Size.Height / dpix)
            };
        }
    }
}
