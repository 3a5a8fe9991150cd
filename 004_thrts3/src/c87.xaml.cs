/*
 * Window that shows three rendering flags from Settings as checkboxes, writes them back and saves
 * them when it closes, and can queue RunTitle before closing.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using static thrts3.Program;

namespace thrts3
{
    /// <summary>
    /// Interaction logic for c87.xaml
    /// </summary>
    public partial class C87 : Window
    {
        public C87()
        {
            InitializeComponent();
            // Load must run before the checkboxes are filled, so they show the stored values.
            Settings.Load();
            cb_lw.IsChecked = Settings.LightweightMode;
            cb_lb.IsChecked = Settings.LightBloom;
            cb_ao.IsChecked = Settings.AO;
        }

        void Window_Closing(object sender, CancelEventArgs e)
        {

            Settings.LightweightMode = cb_lw.IsChecked.Value;
            Settings.LightBloom = cb_lb.IsChecked.Value;
            Settings.AO = cb_ao.IsChecked.Value;

            Settings.Save();
        }

        private void btn_run_normal_Click(object sender, RoutedEventArgs e)
        {
            // RunTitle is only queued here, not called; the window then closes.
            QueueActions.Enqueue(RunTitle);
            this.Close();
        }
    }
}
