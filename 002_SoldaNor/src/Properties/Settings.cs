using System;
using System.ComponentModel;
using System.Configuration;

namespace SoldaNor.Properties {
    
    /// <summary>
    /// Fits the settings to Mono: it raises a NameChanged event for each setting the editor
    /// controls bind to, as Mono's data binding follows those events, not PropertyChanged; and it
    /// has every value written on save.
    /// </summary>
    internal sealed partial class Settings {
        
        public event EventHandler LineWrappingModeChanged;
        public event EventHandler TabWidthChanged;
        public event EventHandler UseSpacesInsteadOfTabsChanged;
        public event EventHandler EditorFontChanged;
        
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            base.OnPropertyChanged(sender, e);
            EventHandler handler = null;
            switch (e.PropertyName) {
                case "LineWrappingMode": handler = LineWrappingModeChanged; break;
                case "TabWidth": handler = TabWidthChanged; break;
                case "UseSpacesInsteadOfTabs": handler = UseSpacesInsteadOfTabsChanged; break;
                case "EditorFont": handler = EditorFontChanged; break;
            }
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Mono writes an empty value for each setting not set since it was loaded, which reads
        /// back as blank; setting each value again has them all written.
        /// </summary>
        protected override void OnSettingsSaving(object sender, CancelEventArgs e) {
            base.OnSettingsSaving(sender, e);
            foreach (SettingsPropertyValue value in PropertyValues) {
                value.PropertyValue = value.PropertyValue;
            }
        }
    }
}
