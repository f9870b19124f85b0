// Replacement for Ookii.Dialogs.Wpf's VistaFolderBrowserDialog, which PhotoView2's MainWindow uses
// to pick a folder of videos. It hands on to System.Windows.Forms.FolderBrowserDialog.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; private set; }

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                var result = dialog.ShowDialog() == DialogResult.OK;
                if (result)
                    SelectedPath = dialog.SelectedPath;
                return result;
            }
        }
    }
}
