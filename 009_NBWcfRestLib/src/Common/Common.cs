/*
 * Lets enum members carry readable text through the Description attribute, which GetDescription
 * reads back by reflection; ErrorCode values are labelled this way.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace NBWcfRestLib.Common
{
    class Description : Attribute
    {
        public string Text;

        public Description(string text)
        {
            Text = text;
        }

        public Description(int resID)
        {
        }
    }

    static class EnumExtension
    {
        /// <summary>
        /// Looks up the member named by ToString and returns its first Description text; an
        /// undefined number or an unlabelled member falls back to ToString.
        /// </summary>
        public static string GetDescription(this Enum obj)
        {
            Type t = obj.GetType();
            var info = t.GetMember(obj.ToString());
            if (info != null && info.Length > 0)
            {
                var descArray = info[0].GetCustomAttributes(typeof(Description), false);
                if (descArray != null && descArray.Length > 0)
                {
                    return (descArray[0] as Description).Text;
                }
            }
            return obj.ToString();
        }
    }
}
