using System.Windows.Controls;

namespace Telnenia.Norrevan.PhotoView2.Tools
{
    /// <summary>
    /// Busy indicator of the loading overlay: a dashed ring that keeps turning.
    /// </summary>
    public partial class CircularProgressBar : UserControl
    {
        public CircularProgressBar()
        {
            InitializeComponent();
        }
    }
}
