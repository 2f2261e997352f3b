#pragma warning disable 1591

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping {
    
    
    /// <summary>
    /// wpfPPStylesMapping
    /// </summary>
    public partial class wpfPPStylesMapping : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 13 "..\..\..\..\src\PowerPoint\Verifiers\StyleMapping\wpfPPStyleMapping.xaml"
        internal System.Windows.Controls.TextBlock lblTag;
        
        #line default
        #line hidden
        
        
        #line 16 "..\..\..\..\src\PowerPoint\Verifiers\StyleMapping\wpfPPStyleMapping.xaml"
        internal System.Windows.Controls.ComboBox cmbPDFTag;
        
        #line default
        #line hidden
        
        
        #line 19 "..\..\..\..\src\PowerPoint\Verifiers\StyleMapping\wpfPPStyleMapping.xaml"
        internal System.Windows.Controls.CheckBox cbCreateBookmark;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/GarsaNex.PAW.Converters.PowerPoint;component/verifiers/stylemapping/wpfppstylemapping" +
                    ".xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\src\PowerPoint\Verifiers\StyleMapping\wpfPPStyleMapping.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.lblTag = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 2:
            this.cmbPDFTag = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 3:
            this.cbCreateBookmark = ((System.Windows.Controls.CheckBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
