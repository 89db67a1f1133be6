using System.ComponentModel;

namespace MVShared.MView.DatabindingHelper
{
    /// <summary>
    /// A value a view binds to (path "Value"); each change is announced.
    /// </summary>
    public class MViewType<T> : INotifyPropertyChanged
    {
        private T _value;

        public MViewType(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
