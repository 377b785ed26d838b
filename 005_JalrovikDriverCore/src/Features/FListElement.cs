/*
 * Option-list entry that pairs an option value with its constraint and a display name, serialized
 * through the DataContract attributes on its three properties. Equals and GetHashCode use only the
 * value, so two entries with different constraints or display names still match in Equals, in
 * hash-based collections and in list look-ups. The IOListElement methods compare entries by the
 * value's ToString text instead.
 */
using System.Runtime.Serialization;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features
{
    /// <summary>
    /// Element of a feature's option list: the option value, its constraint from the PrintCapabilities and the name shown.
    /// Two elements are the same when they hold the same value.
    /// </summary>
    [DataContract]
    public class FListElement<T> : IOListElement
    {
        [DataMember] public T enumType { get; set; }
        [DataMember] public ConstraintType constraint { get; set; }
        [DataMember] public string displayName { get; set; }

        public FListElement(T value)
            : this(value, ConstraintType.None)
        {
        }

        public FListElement(T value, ConstraintType constraintType)
        {
            enumType = value;
            constraint = constraintType;
            // The display name is looked up in resources by the value's text, such as an enum
            // member's name, and value.ToString() throws if a null value is passed.
            displayName = Helpers.ResourceHelper.GetStringFromResource(value.ToString());
        }

        public override bool Equals(object obj)
        {
            FListElement<T> item = obj as FListElement<T>;
            if (item != null && object.Equals(item.enumType, enumType))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return (enumType == null) ? 0 : enumType.GetHashCode();
        }

        public override string ToString()
        {
            // Falls back to the value text when displayName is null.
            return (displayName != null) ? displayName : GetUniquePropertyValue();
        }

        public bool IsSame(string uniqueValue)
        {
            if (GetUniquePropertyValue() == uniqueValue)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the other element to match this element's value text, so elements of different
        /// types that implement IOListElement can still be compared.
        /// </summary>
        public bool IsSame(IOListElement element)
        {
            if (element != null && element.IsSame(GetUniquePropertyValue()))
            {
                return true;
            }
            return false;
        }

        public string GetUniquePropertyValue()
        {
            return (enumType == null) ? null : enumType.ToString();
        }
    }
}
