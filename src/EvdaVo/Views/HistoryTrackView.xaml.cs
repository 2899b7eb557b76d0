using Telerik.Windows.Controls;

namespace EvdaVo.Views
{
	/// <summary>
	/// Interaction logic for HistoryTrackView.xaml
	/// </summary>
	public partial class HistoryTrackView : RadWindow
	{
		public HistoryTrackView()
		{
			// Builds the map above and the auto-height point grid below, as declared in markup.
			InitializeComponent();
		}

	}
}
