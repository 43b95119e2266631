// Stand-in for APTAT.Common.DomainObject.
using System.ComponentModel;

namespace APTAT.Common
{
    /// <summary>
    /// Base of bindable objects.
    /// </summary>
    public class DomainObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
