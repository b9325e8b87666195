/*
 * Reads the maximum length from a property's StringLengthAttribute, falling back to a
 * caller-supplied default when the property is null, has no such attribute, or any lookup throws.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace VelvaVo.Extensions
{
    public static class PropertyInfoAttributes
    {
        /// <summary>
        /// For example, a property marked [StringLength(50)] called with a default of 255 returns
        /// 50, while an unmarked property returns 255.
        /// </summary>
        public static int GetMaximumLengthOfStringLengthAttribute(this PropertyInfo propertyInfo, int defaultMaximumLength)
        {
            try
            {
                if (propertyInfo != null)
                {
                    var stringLengthAttribute = propertyInfo.GetStringLengthAttribute();
                    if (stringLengthAttribute != null)
                    {
                        return stringLengthAttribute.GetMaximumLength(defaultMaximumLength);
                    }
                }
            }
            catch (Exception eGetMaximumLengthOfStringLengthAttribute) { }
            return defaultMaximumLength;
        }
        private static StringLengthAttribute GetStringLengthAttribute(this PropertyInfo propertyInfo)
        {
            try
            {
                // Only attributes declared directly on the property count, since inherit is false;
                // if SingleOrDefault throws on more than one match, the catch returns null and the
                // caller falls back to the default.
                return propertyInfo.GetCustomAttributes(typeof(StringLengthAttribute), false).Cast<StringLengthAttribute>().SingleOrDefault();
            }
            catch (Exception eGetStringLengthAttribute) { }
            return null;
        }
        private static Int32 GetMaximumLength(this StringLengthAttribute stringLengthAttribute, int defaultMaximumLength)
        {
            try
            {
                if (stringLengthAttribute != null)
                {
                    return stringLengthAttribute.MaximumLength;
                }
            }
            catch (Exception eGetMaximumLength) { }
            return defaultMaximumLength;
        }
    }
}
