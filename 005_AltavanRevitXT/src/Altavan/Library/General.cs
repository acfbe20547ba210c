/*
 * Shared helpers for reading and writing XML attributes, sorting by a property name given at
 * runtime, a process-wide log and WinForms text localization. The XML helpers read an attribute
 * with a fallback value and create and attach a new one through the owning document. CustomSort
 * builds a compiled property getter from a name, so callers can sort by a column chosen at
 * runtime. TalnenixLog holds one static Logger created by Init, and any Log call made before Init
 * is silently dropped. ControlLocalizator replaces a control's, tooltip's or menu item's text with
 * the result of Locale._T applied to that item's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Xml;

namespace Altavan.Library
{
    public static class TalnenixExtensions
    {
        public static string GetAttributeValue(this XmlNode xn, string name, string def)
        {
            // A missing attribute and one with a null value both yield def, but an attribute that
            // is present with an empty value returns that empty string, not def.
            XmlAttribute xa = xn.Attributes[name];
            if (xa != null && xa.Value != null)
                return xa.Value;
            return def;
        }

        public static string GetAttributeValue(this XmlNode xn, string name)
        {
            // A missing attribute comes back as an empty string, so callers cannot tell an absent
            // attribute from an empty one.
            return xn.GetAttributeValue(name, string.Empty);
        }

        public static void AppendAttributeValue(this XmlNode xn, XmlDocument xdoc, string name, string value)
        {
            // The attribute is created by xdoc, which must be the document that owns xn, or the
            // Append is rejected.
            XmlAttribute xnaPropertyName = xdoc.CreateAttribute(name);
            xnaPropertyName.Value = value;
            xn.Attributes.Append(xnaPropertyName);
        }
        
        public static List<T> CustomSort<T, TPropertyType>(this IEnumerable<T> collection, string propertyName, string sortOrder)
        {
            List<T> sortedValues=null;
            var parameter = Expression.Parameter(typeof(T), "p");
            // Builds and compiles p => p.<propertyName>. The name must be a public property of T
            // whose type is exactly TPropertyType, or building the expression throws. For example,
            // CustomSort<Item, string>(items, "Name", "desc") sorts by Name in descending order.
            var prop = Expression.Lambda<Func<T, TPropertyType>>(Expression.Property(parameter, propertyName), parameter).Compile();
            // Only the exact lowercase "desc" sorts descending; null, empty, "DESC" or any other
            // text sorts ascending.
            if (!string.IsNullOrEmpty(sortOrder) && sortOrder == "desc")
            {
                sortedValues = collection.OrderByDescending(prop).ToList();
            }
            else
            {
                sortedValues = collection.OrderBy(prop).ToList();
            }
            return sortedValues;
        }

        /// <summary>
        /// Same logic as the IEnumerable overload, which C# picks over it for List receivers. Both
        /// return a new list and leave the source unchanged.
        /// </summary>
        public static List<T> CustomSort<T, TPropertyType>(this List<T> collection, string propertyName, string sortOrder)
        {
            List<T> sortedValues = null;
            var parameter = Expression.Parameter(typeof(T), "p");
            var prop = Expression.Lambda<Func<T, TPropertyType>>(Expression.Property(parameter, propertyName), parameter).Compile();
            if (!string.IsNullOrEmpty(sortOrder) && sortOrder == "desc")
            {
                sortedValues = collection.OrderByDescending(prop).ToList();
            }
            else
            {
                sortedValues = collection.OrderBy(prop).ToList();
            }
            return sortedValues;
        }
    }

    public class TalnenixLog
    {
        // All errors will be sent to this file
        private static Logger l;

        public static void Init(string filePath)
        {
            // Only the first Init creates the logger; later calls with another path are ignored.
            if (l == null)
                l = new Logger(filePath);
        }

        public static void Log(string msg)
        {
            if (l != null)
                l.Log(msg);
        }
        public static void Save()
        {
            if (l != null)
                l.Save();
        }
        public static void LogWarn(string msg)
        {
            // For example, LogWarn("disk") passes "WARNING: disk" to Log.
            Log("WARNING: " + msg);
        }
        public static void LogInfo(string msg)
        {
            Log("INFO: " + msg);
        }
        public static void LogError(string msg)
        {
            Log("ERROR: " + msg);
        }
    }
}

namespace Altavan.Library
{
    public class ControlLocalizator
    {
        public static void LocalizeTooltip(ToolStripButton button)
        {
            if (button.Tag != null && button.Tag.ToString().Length > 0)
            {
                button.ToolTipText = Locale._T(button.Tag.ToString());
            }
         }

        public static void Localize(Control ct)
        {
            // Concatenating with "" turns the Tag into its string form, and controls without a Tag
            // keep their designer text.
            if (ct.Tag != null && ct.Tag + "" != "")
            {
                ct.Text =  Locale._T(ct.Tag + "");
            }
            // Recurses depth-first, so every nested child is handled, each parent before its
            // children.
            foreach (Control c in ct.Controls)
            {
                Localize(c);
            }
        }

        public static void Localize(ContextMenuStrip cm)
        {
            // Only top-level items are visited; items inside drop-down submenus are not.
            foreach (ToolStripItem c in cm.Items)
            {
                if ( c.Tag != null && c.Tag + "" != "")
                {
                    c.Text = Locale._T(c.Tag + "");
                }
            }
        }

    }
}
