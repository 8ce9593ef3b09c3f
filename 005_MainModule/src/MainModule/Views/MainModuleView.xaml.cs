/*
 * Code-behind for the main module view: the constructor loads the XAML layout, and a radio
 * button's Checked handler shows a plain "Checked" message box.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace LANTENOR.IDBAnalyzer.MainModule.Views
{
    /// <summary>
    /// Interaktionslogik für MainModuleView.xaml
    /// </summary>
    public partial class MainModuleView
    {
        public MainModuleView()
        {
            InitializeComponent();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Checked");
        }
    }
}
