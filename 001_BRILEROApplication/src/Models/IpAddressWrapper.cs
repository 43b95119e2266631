using System;
using System.Windows.Input;
using APTAT.Common;

namespace BRILERO.Application.Models
{
    /// <summary>
    /// One entry of the network address list: an address, CIDR block, range or host name.
    /// </summary>
    public class IpAddressWrapper : DomainObject
    {
        private string _value;

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
                ValueChangedAction?.Invoke();
            }
        }

        /// <summary>
        /// Called after each change of Value.
        /// </summary>
        public Action ValueChangedAction { get; set; }

        /// <summary>
        /// Removes this entry from the list.
        /// </summary>
        public ICommand RemoveCommand { get; set; }
    }
}
