namespace AppService.Core
{
    /// <summary>
    /// A bindable value: every set of Value notifies, even when the value is the same, so a
    /// re-assignment refreshes the bindings.
    /// </summary>
    public class NotifyData<T> : PropertyChangedBase
    {
        private T _value;

        public NotifyData(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                NotifyOfPropertyChange("Value");
            }
        }
    }
}
