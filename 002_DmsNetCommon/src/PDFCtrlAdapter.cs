/*
 * Turns menu definitions, which name resources rather than hold text, into MenuItem objects whose
 * text and tooltip are resolved through an IResourceLoader. MenuItemList.Create is the entry
 * point: it rejects null input and builds one MenuItem per definition, in array order. MenuItem's
 * static constructor reads the desktop DPI once into ScaleFactor before the first MenuItem is
 * built. clear_obj is separate: it runs registered cleanup callbacks in reverse order when
 * disposed or finalized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Galtarix.Imaging;
using Galtarix.Imaging.PowerPDFControl;

using Galtarix.PowerPDF;
using Galtarix.PowerPDF.globals;

namespace DmsNetCommon
{
    /// <summary>
    /// Plain data. The res* fields hold resource names, not display text or images.
    /// </summary>
    public class MenuItemDefinition
    {
        public ItemId id;
        public string resText;
        public string resTooltip;
        public bool isPartOfToolbar;
        public DMSConnector.CallbackType cbType;
        public string resIconBig100;
        public string resIconBig150;
        public string resIconBig200;
        public string resIconSmall100;
        public string resIconSmall150;
        public string resIconSmall200;
        public bool enabledWithoutDoc;

        public MenuItemDefinition(
            ItemId id, string resText, string resTooltip, bool isPartOfToolbar, DMSConnector.CallbackType cbType,
            string resIconBig100, string resIconBig150, string resIconBig200,
            string resIconSmall100, string resIconSmall150, string resIconSmall200, bool enabledWithoutDoc)
        {
            this.id = id;
            this.resText = resText;
            this.resTooltip = resTooltip;
            this.isPartOfToolbar = isPartOfToolbar;
            this.cbType = cbType;
            this.resIconBig100 = resIconBig100;
            this.resIconBig150 = resIconBig150;
            this.resIconBig200 = resIconBig200;
            this.resIconSmall100 = resIconSmall100;
            this.resIconSmall150 = resIconSmall150;
            this.resIconSmall200 = resIconSmall200;
            this.enabledWithoutDoc = enabledWithoutDoc;
        }
    }

    public class MenuItemList : List<MenuItem>
    {
        public static MenuItemList Create(MenuItemDefinition[] menuDefinitions, IResourceLoader loader)
        {
            // Null input throws ArgumentNullException without a parameter name. A null entry
            // inside the array throws the same exception from the MenuItem constructor, so no
            // partial list is ever returned.
            if (menuDefinitions == null || loader == null)
                throw new ArgumentNullException();

            return new MenuItemList(menuDefinitions, loader);
        }

        private MenuItemList(MenuItemDefinition[] definitions, IResourceLoader loader)
        {
            foreach (MenuItemDefinition def in definitions)
            {
                Add(new MenuItem(def, loader));
            }
        }
    }

    public class MenuItem
    {
        public int menuItemId;
        public string text;
        public string tooltip;
        public bool isPartOfToolbar;
        public DMSConnector.CallbackType cbType;
        public IntPtr hIconBig;
        public IntPtr hIconSmall;
        public bool enabledWithoutDoc;

        private static readonly int LOGPIXELSX = 88;
        static int ScaleFactor = 100;

        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);

        public MenuItem(MenuItemDefinition definition, IResourceLoader loader)
        {
            if (definition == null || loader == null)
                throw new ArgumentNullException();

            menuItemId = (int)definition.id;
            text = GetStringResource(definition.resText, loader);
            tooltip = GetStringResource(definition.resTooltip, loader);
            isPartOfToolbar = definition.isPartOfToolbar;
            cbType = definition.cbType;
            enabledWithoutDoc = definition.enabledWithoutDoc;
        }

        /// <summary>
        /// LOGPIXELSX asks GetDeviceCaps for the desktop's horizontal pixels per logical inch. A
        /// DPI of 192 or more maps to 200, 144 to 191 maps to 150, and anything lower, including
        /// 120, maps to 100.
        /// </summary>
        static MenuItem()
        {
            using (var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                IntPtr desktop = graphics.GetHdc();

                int dpi = GetDeviceCaps(desktop, LOGPIXELSX);
                if (dpi >= 192) ScaleFactor = 200;
                else if (dpi >= 144) ScaleFactor = 150;
                else ScaleFactor = 100;

                // The device context from GetHdc has to be released before the using block
                // disposes the Graphics object.
                graphics.ReleaseHdc();
            }
        }

        private string GetStringResource(string resName, IResourceLoader loader)
        {
            // A null or empty resource name gives an empty string without calling the loader.
            if (!string.IsNullOrEmpty(resName))
                return loader.GetString(resName);
            else return string.Empty;
        }

        /// <summary>
        /// Releases each nonzero handle held in hIconBig and hIconSmall through DeleteObject, then
        /// zeroes that field.
        /// </summary>
        ~MenuItem()
        {
            if (hIconBig.ToInt64() != 0)
            {
                DeleteObject(hIconBig);
                hIconBig = IntPtr.Zero;
            }

            if (hIconSmall.ToInt64() != 0)
            {
                DeleteObject(hIconSmall);
                hIconSmall = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Collects parameterless callbacks and runs them on Dispose, or from the finalizer if Dispose
    /// was never called.
    /// </summary>
    public class clear_obj : IDisposable
	{
		List<fun_type> clear_funcs_;
		public clear_obj()
		{
			clear_funcs_ = new List<fun_type>();
		}
		~clear_obj()
		{
			clear();
		}
		public void add(fun_type f)
		{
			clear_funcs_.Add(f);
		}
		void clear()
		{
			// Reversing the list runs the last-added callback first. Exceptions are swallowed so
			// one failing callback does not stop the rest. The list is reversed in place and never
			// emptied, so a second Dispose runs every callback again, in the order they were
			// added.
			clear_funcs_.Reverse();
			foreach (fun_type f in clear_funcs_)
			{
				try
				{
					f();
				}
				catch
				{

				}
			}
		}

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is suppressed, so the callbacks do not run
            // again from it.
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if( disposing )
                clear();
        }
    }

}
