/*
 * A window whose button lets the user pick one .dbf file. The text report from
 * DBase.readdBaseFile2String is then shown in the editor control.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace dBase
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void bnOpendBaseFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "dBase (*.dbf)|*.dbf|Alle Dateien (*.*)|*.*"; // Filter files by extension            
            openFileDialog.FilterIndex = 1;
            openFileDialog.DefaultExt = ".dbf";
            // The dialog opens in the folder of the program file, as found by Basis.getProgPath.
            openFileDialog.InitialDirectory = Basis.getProgPath();
            openFileDialog.Multiselect = false;
            openFileDialog.RestoreDirectory = true;

            bool? result = openFileDialog.ShowDialog();
            // Process open file dialog box results
            if (result == true)
            {
                // Open document
                
                    loadFile(openFileDialog.FileName);
                
            }

        }
        private void loadFile(string filename)
        {
            DBase db = new DBase();
            // Read errors come back as report text, so they also appear in the editor instead of
            // being thrown.
            editor.Text = db.readdBaseFile2String(filename);
           

        }
    }
}
