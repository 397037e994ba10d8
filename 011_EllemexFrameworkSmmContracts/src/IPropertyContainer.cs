/*
 * Declares a COM-visible key/value store in which each value is keyed by an IPropertyKey. Values
 * are written and read through typed setter and getter pairs, or untyped through SetObject,
 * GetGenericObject and TryGetObject. Union takes a second container and returns an
 * IPropertyContainer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;

namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("46C2A84E-20A1-44CC-A986-65E0D4C9A17C")]
    public interface IPropertyContainer
    {
        void SetObject(IPropertyKey propertyKey, object value);

        void SetString(IPropertyKey propertyKey, string value);
        void SetInt32(IPropertyKey propertyKey, int value);
        void SetBoolean(IPropertyKey propertyKey, bool value);
        void SetDouble(IPropertyKey propertyKey, double value);
        void SetInt64(IPropertyKey propertyKey, long value);
        void SetTimestamp(IPropertyKey propertyKey, DateTime time);
        void SetDimension(IPropertyKey propertyKey, Dimension dimension);
        void SetBytes(IPropertyKey propertyKey, byte[] value);

        object GetGenericObject(IPropertyKey propertyKey);
		object TryGetObject(IPropertyKey propertyKey);
		
        string GetString(IPropertyKey propertyKey);
        Int32 GetInt32(IPropertyKey propertyKey);
        bool GetBoolean(IPropertyKey propertyKey);
        double GetDouble(IPropertyKey propertyKey);
        long GetInt64(IPropertyKey propertyKey);
        DateTime GetTimestamp(IPropertyKey propertyKey);
        Dimension GetDimension(IPropertyKey propertyKey);
        byte[] GetBytes(IPropertyKey propertyKey);

        /// <summary>
        /// System.Type and generic IEnumerable&lt;T&gt; cannot be expressed through COM, so these
        /// members are kept off the COM interface.
        /// </summary>
        [ComVisible(false)]
        System.Type GetTypeInfo(IPropertyKey propertyKey);

        [ComVisible(false)]
        IEnumerable<IPropertyKey> PropertyList { get; }

        bool HasProperty(IPropertyKey propertyKey);

        [ComVisible(false)]
        void SetStringList(IPropertyKey propertyKey, IEnumerable<string> strings);

        [ComVisible(false)]
        IEnumerable<string> GetStringList(IPropertyKey propertyKey);

        /// <summary>
        /// The bool result lets callers see the outcome of a removal without first calling
        /// HasProperty.
        /// </summary>
        bool Remove(IPropertyKey propertyKey);
        IPropertyContainer Union(IPropertyContainer second);

        bool IsEmpty { get; }

        /// <summary>
        /// COM counterparts of PropertyList, SetStringList and GetStringList, using non-generic
        /// IEnumerable so COM clients can use them.
        /// </summary>
        IEnumerable ComPropertyList { get; }
        void ComSetStringList(IPropertyKey propertyKey, IEnumerable strings);
        IEnumerable ComGetStringList(IPropertyKey propertyKey);
    }
}
