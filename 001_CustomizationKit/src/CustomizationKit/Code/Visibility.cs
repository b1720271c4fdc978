/*
 * Small data holders for name/value pairs and for named settings carrying a WPF Visibility, with
 * helpers to copy Property lists and look a value up by name. SettingVisibility takes either a
 * Visibility directly or an integer attribute, which VisibilityFromAttribute turns into Visible or
 * Hidden by asking BinaryTool whether flag 2 is set.
 */
using System.Linq;
using System.Windows;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;

using obraVan;
using obraVan.Installer;
using obraVan.Logging;
using System.Windows.Controls;


namespace CustomizationKit.Code
{
    class Property
    {
        #region Property
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _value;
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        #endregion Property
        public Property(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public static Property Clone(Property property)
        {
            return new Property(property.Name, property.Value);
        }
        /// <summary>
        /// Each entry becomes a new Property, so the copy can be edited without touching the source
        /// list; a null list throws in the foreach.
        /// </summary>
        public static List<Property> Clone(List<Property> properties)
        {
            List<Property> list = new List<Property>();
            foreach (Property p in properties)
            {
                list.Add(Clone(p));
            }

            return list;
        }

        /// <summary>
        /// The first entry with a matching name wins when names repeat. No match or a null list
        /// throws inside First and is swallowed, giving "", so an empty result can mean either a
        /// missing name or an empty stored value.
        /// </summary>
        public static string GetValue(List<Property> properties, string name)
        {
            string value = "";
            try
            {
                value = properties.First(item => item.Name == name).Value;
            }
            catch
            {
            }
            return value;
        }
    }

    class SettingVisibility
    {
        #region Property

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private Visibility _visible;
        public Visibility Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }
        #endregion Property


        /// <summary>
        /// Fixed flag handed to BinaryTool.IsFlagTurnedOn for every instance.
        /// </summary>
        int VisibilityFlag = 2;
        public SettingVisibility(string name, Visibility value)
        {
            Name = name;
            Visible = value;
        }
        public SettingVisibility(string name, int attribute)
        {
            Name = name;
            Visible = VisibilityFromAttribute(attribute);
        }

        /// <summary>
        /// Off gives Hidden rather than Collapsed, so a hidden setting still takes its layout
        /// space.
        /// </summary>
        public Visibility VisibilityFromAttribute(int attribute)
        {
            if (!BinaryTool.IsFlagTurnedOn(attribute, VisibilityFlag))
            {
                return Visibility.Hidden;
            }
            else
            {
                return Visibility.Visible;
            }
        }
    }
}
