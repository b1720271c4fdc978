/*
 * Loads uires.xaml into a shared dictionary on first request, then returns the named entry cast to
 * Style, or null.
 */
using System;
using System.Windows;

namespace OnBaseAPI
{
    class StyleResources
    {
        static ResourceDictionary resd = new ResourceDictionary();

        public static Style GetStyle(string name)
        {
            if (resd.Source == null)
            {
                resd.Source = new Uri("/OnBaseAPI;component/Resources/uires.xaml", UriKind.Relative);
            }
            return resd[name] as Style;
        }

    }
}
