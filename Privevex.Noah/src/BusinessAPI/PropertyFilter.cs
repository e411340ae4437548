using System;
using System.Collections.Generic;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// How a property filter compares a property's value.
    /// </summary>
    internal enum PropertyFilterOption
    {
        Equals,
        NotEquals
    }

    /// <summary>
    /// Selects objects by the text of their public properties; an object passes when every
    /// condition holds, and an empty filter passes none.
    /// </summary>
    internal class PropertyFilter
    {
        private readonly List<KeyValuePair<string, KeyValuePair<string, PropertyFilterOption>>> m_Conditions =
            new List<KeyValuePair<string, KeyValuePair<string, PropertyFilterOption>>>();

        internal void AddPropertyFilter(string property, string value, PropertyFilterOption option)
        {
            m_Conditions.Add(new KeyValuePair<string, KeyValuePair<string, PropertyFilterOption>>(property,
                new KeyValuePair<string, PropertyFilterOption>(value, option)));
        }

        internal bool Matches(object item)
        {
            if (m_Conditions.Count == 0 || item == null)
                return false;
            foreach (var condition in m_Conditions)
            {
                System.Reflection.PropertyInfo property = item.GetType().GetProperty(condition.Key);
                object value = property == null ? null : property.GetValue(item, null);
                bool equal = value != null && string.Equals(value.ToString(), condition.Value.Key, StringComparison.OrdinalIgnoreCase);
                if (equal != (condition.Value.Value == PropertyFilterOption.Equals))
                    return false;
            }
            return true;
        }
    }
}
