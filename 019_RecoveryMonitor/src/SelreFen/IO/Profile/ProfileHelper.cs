/*
 * Declares two attributes: iProfileKeyAttribute carries a Key and a Section string for a property
 * or field, and iProfileBinding is a marker with no members.
 */
using System;
using Microsoft.Win32;

namespace SelreFen.IO.Profile
{
    /// <summary>
    /// Allowed once per member and inherited; Key and Section default to empty strings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class iProfileKeyAttribute:Attribute
    {
        public string Key
        {
            get { return key; }
            set { key = value; }
        }
        
        public string Section
        {
            get { return section; }
            set { section = value; }
        }

        private string key = string.Empty;
        private string section = string.Empty;
    }

    /// <summary>
    /// With no AttributeUsage, it can be placed on any target.
    /// </summary>
    public class iProfileBinding : Attribute
    {
    }
}
