/*
 * A reduced launcher with only the four graphics checkboxes and one button that queues the title
 * screen. Closing it saves the checkboxes to Settings and leaves the story selection untouched.
 */
using System.Windows;

namespace thrts3
{
	public partial class Reitaisai12 : Window
	{
		public Reitaisai12()
		{
			this.InitializeComponent();

			Settings.Load();

			cb_lw.IsChecked = Settings.LightweightMode;
			cb_lb.IsChecked = Settings.LightBloom;
			cb_ao.IsChecked = Settings.AO;
			cb_mo.IsChecked = Settings.MinimumObjects;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Settings.LightweightMode = cb_lw.IsChecked.Value;
			Settings.LightBloom = cb_lb.IsChecked.Value;
			Settings.AO = cb_ao.IsChecked.Value;
			Settings.MinimumObjects = cb_mo.IsChecked.Value;

			Settings.Save();
		}

		private void btn_run_normal_Click(object sender, RoutedEventArgs e)
		{
			// Although the handler is named for the normal run, it queues RunTitle.
			Program.QueueActions.Enqueue(Program.RunTitle);
			this.Close();
		}
	}
}
