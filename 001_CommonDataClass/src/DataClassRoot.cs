using System;
using System.Collections.Generic;

namespace CommonDataClass
{
    [Serializable]
    public abstract class DataClassRoot : IDisposable
    {
        bool _disposed;

        /// <summary>
        /// Unique key of Dictionary. This is to insure unique ness of a data.
        /// </summary>
        /// <returns>Unique key object.</returns>
        public abstract object GetUniqueKey();

        /// <summary>
        /// Key object to define the owner of the data.
        /// </summary>
        public abstract object GetOwnerKey();

        /// <summary>
        /// Indicates if multiple data of this class can be stored.
        /// </summary>
        public abstract bool GetIsMultipleData();

        // Destructor
        ~DataClassRoot()
        {
            // Passing false for finalizer thread
            Dispose(false);
        }

        // Called by both class user and garbage collector to clean resources
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer no longer runs, so Dispose(false) never
            // follows it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Override this function to dispose object when this class instance is destructed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call sets the flag; later calls, from the user or the finalizer, pass
            // through.
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        /// <summary>
        /// Override this function to check if this instance contains valid data.
        /// </summary>
        public virtual bool GetValidData()
        {
            return true;
        }

        /// <summary>
        /// Indicates if the data of this class should be sorted by unique key.
        /// </summary>
        public virtual bool SortByUniqueKey()
        {
            return false;
        }

        /// <summary>
        /// Get the type of a data specified by property name.
        /// </summary>
        public System.Type GetPropertyType(string propertyName)
        {
            try
            {
                // Type of the property.
                System.Reflection.PropertyInfo pinfo = this.GetType().GetProperty(propertyName);
                // An unknown or null name, or an ambiguous match, throws here, and the catch turns
                // it into null.
                return pinfo.PropertyType;  
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a specific property.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <returns>Property value.</returns>
        public object GetPropertyValue(string propertyName)
        {
            try
            {
                // Property information.
                System.Reflection.PropertyInfo pinfo = this.GetType().GetProperty(propertyName);
                // Null comes back both when the lookup fails and when the property holds null, so
                // callers cannot tell the two apart.
                return pinfo.GetValue(this,null);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sets a specific property.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="value">Property value.</param>
        /// <returns>True if succeed. False if not.</returns>
        public bool SetPropertyValue(string propertyName, object value)
        {
            try
            {
                // Property information.
                System.Reflection.PropertyInfo pinfo = this.GetType().GetProperty(propertyName);
                // A value of the wrong type, a read-only property or an unknown name makes this
                // throw, and the method reports false.
                pinfo.SetValue(this, value, null);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
