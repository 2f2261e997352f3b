/*
 * Code-behind for a user control. When the control becomes visible, it queues a focus move to
 * gdMain. A text box that gains focus while Tab is held has all of its text selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarsaNex.PAW.Common
{
    public partial class wpfAltText : UserControl
    {
        #region [Constructors]
        public wpfAltText()
        {
            InitializeComponent();
        }
        #endregion

        #region [Private Methods]
        private void LoginControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // ContextIdle priority runs the focus call after pending layout and render work,
                // when gdMain is more likely to be able to take focus.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
                {
                    gdMain.Focus();
                }));
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.Tab))
            {
                ((TextBox)sender).SelectAll();
            }
        }

        #endregion
    }
}
