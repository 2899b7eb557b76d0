/*
 * Code-behind for the main window; the constructor only loads the XAML-defined content.
 */
namespace EvdaVo
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
