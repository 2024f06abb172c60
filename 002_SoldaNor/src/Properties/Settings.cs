using System;
using System.ComponentModel;

namespace SoldaNor.Properties {
    
    /// <summary>
    /// Raises a NameChanged event for each setting the editor controls bind to: Mono's data
    /// binding follows those events, not PropertyChanged.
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
    }
}
