/*
 * Lets a menu item hold its own data bindings, so properties such as Checked can be bound the way
 * a control's can. The constructor builds the binding collection over this item and raises
 * PropertyChanged for "Checked" on every CheckedChanged. The binding context is created on first
 * read and then reused.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SoldaNor.DerivedControls
{
    class BindableToolStripMenuItem : ToolStripMenuItem, IBindableComponent, INotifyPropertyChanged
    {
        ControlBindingsCollection m_DataBindings;
        public event PropertyChangedEventHandler PropertyChanged;
        Lazy<BindingContext> m_LazyBindingContext = new Lazy<BindingContext>();
        public BindableToolStripMenuItem()
            : base()
        {
            m_DataBindings = new ControlBindingsCollection(this);
            // Without this relay, INotifyPropertyChanged listeners would never learn that Checked
            // changed.
            this.CheckedChanged += new EventHandler((s, e) => { this.OnPropertyChanged("Checked"); }); 
        }
        public BindingContext BindingContext
        {
            get
            {
                return m_LazyBindingContext.Value;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public ControlBindingsCollection DataBindings
        {
            get { return m_DataBindings; }
        }
        
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
