/*
 * Gives view models a change-notifying property store. SetTempValue keeps each value in a
 * dictionary keyed by the calling property's name and raises PropertyChanged only when the new
 * value differs from the stored one. GetTempValue reads the value back and returns the type's
 * default for a name that was never set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Work
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void SetTempValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            // A first write seeds default(T), so setting a value equal to that default raises no
            // event.
            if (!_properties.ContainsKey(propertyName))
                _properties.Add(propertyName, default(T));
            var oldvalue = GetTempValue<T>(propertyName);
            if (!EqualityComparer<T>.Default.Equals(oldvalue, value))
            {
                _properties[propertyName] = value;
                OnPropertyChanged(propertyName);
            }
        }

        protected T GetTempValue<T>([CallerMemberName] string propertyName = null)
        {
            if (!_properties.ContainsKey(propertyName))
                return default(T);
            else
                return (T)_properties[propertyName];
        }

        Dictionary<string, object> _properties = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
