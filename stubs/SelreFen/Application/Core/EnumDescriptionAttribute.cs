// Stands in for SelreFen.Application.Core.EnumDescriptionAttribute of the SelreFen framework.
using System;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// Names the text (a string resource key) shown for an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        /// <summary>
        /// The text or string resource key.
        /// </summary>
        public string Description { get; private set; }
    }
}
