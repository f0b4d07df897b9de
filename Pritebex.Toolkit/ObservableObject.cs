using System.ComponentModel;

namespace Pritebex.Toolkit
{
    /// <summary>
    /// Base class of the view models: raises PropertyChanged for a named property.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null or empty name tells that all properties changed.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
