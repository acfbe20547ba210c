using System;
using System.ComponentModel;
using System.Reflection;

namespace melrorio.Acad
{
    // In melrorio.Acad, the namespace that 001's SectionView.cs (its only user) imports.

    /// <summary>
    /// Texts for the property grid, taken from the public static property named key of the
    /// resource type (e.g. NordeRo.Resource.Translate.Misc), so they follow the UI language.
    /// </summary>
    internal static class xx_LocalizedText
    {
        public static string Get(string key, Type resourceType)
        {
            PropertyInfo property = resourceType.GetProperty(key, BindingFlags.Public | BindingFlags.Static);
            if (property != null && property.PropertyType == typeof(string))
            {
                return (string)property.GetValue(null, null);
            }
            return xx_Resource.GetString(key, resourceType.Assembly);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class xx_Category : CategoryAttribute
    {
        private readonly Type m_resourceType;

        public xx_Category(string key, Type resourceType) : base(key)
        {
            m_resourceType = resourceType;
        }

        protected override string GetLocalizedString(string value)
        {
            return xx_LocalizedText.Get(value, m_resourceType);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class xx_DisplayName : DisplayNameAttribute
    {
        private readonly string m_key;
        private readonly Type m_resourceType;

        public xx_DisplayName(string key, Type resourceType)
        {
            m_key = key;
            m_resourceType = resourceType;
        }

        public override string DisplayName { get { return xx_LocalizedText.Get(m_key, m_resourceType); } }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class xx_Description : DescriptionAttribute
    {
        private readonly string m_key;
        private readonly Type m_resourceType;

        public xx_Description(string key, Type resourceType)
        {
            m_key = key;
            m_resourceType = resourceType;
        }

        public override string Description { get { return xx_LocalizedText.Get(m_key, m_resourceType); } }
    }
}
