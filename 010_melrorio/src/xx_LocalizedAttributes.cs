using System;
using System.ComponentModel;

namespace melrorio.Acad
{
    // In melrorio.Acad, the namespace that 001's SectionView.cs (its only user) imports. Each text is
    // the public static property named key of the resource type (e.g. NordeRo.Resource.Translate.Misc),
    // read when the attribute is made, so it follows the UI language.

    public class xx_Category : CategoryAttribute
    {
        public xx_Category(string key, Type resourceType) : base(Text(key, resourceType)) { }

        internal static string Text(string key, Type resourceType)
        {
            return (string)resourceType.GetProperty(key).GetValue(null, null);
        }
    }

    public class xx_DisplayName : DisplayNameAttribute
    {
        public xx_DisplayName(string key, Type resourceType) : base(xx_Category.Text(key, resourceType)) { }
    }

    public class xx_Description : DescriptionAttribute
    {
        public xx_Description(string key, Type resourceType) : base(xx_Category.Text(key, resourceType)) { }
    }
}
