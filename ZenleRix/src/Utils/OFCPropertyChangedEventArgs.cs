/*
 * Extends the standard property-change event arguments with the values before and after the
 * change.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace ZenleRix.Utils
{
    /// <summary>
    /// The constructor sets only the property name; OldValue and NewValue stay null until whoever
    /// raises the event assigns them.
    /// </summary>
    public class OFCPropertyChangedEventArgs : PropertyChangedEventArgs 
    {
        // Private Fields 
        private object oldValue;
        private object newValue;
 
        // Constructor 
        public OFCPropertyChangedEventArgs(string propertyName) : base(propertyName) {}
 
        // Public Properties 
        public object OldValue 
        { 
            get 
            { 
                return this.oldValue; 
            } 
            set 
            { 
                this.oldValue = value; 
            } 
        } 
 
        public object NewValue 
        { 
            get 
            { 
                return this.newValue;
            } 
            set 
            { 
                this.newValue = value; 
            } 
        } 
    } 
}
