// Stand-in for Caliburn.Micro 1.x (not served): binds a view to its view model (DataContext) and lets a
// view-aware model (Screen) know its view, whose Loaded then calls the model's OnViewLoaded.
using System.Windows;

namespace Caliburn.Micro
{
    public static class ViewModelBinder
    {
        public static void Bind(object viewModel, DependencyObject view)
        {
            var element = view as FrameworkElement;
            if (element != null)
            {
                element.DataContext = viewModel;
            }
            var viewAware = viewModel as IViewAware;
            if (viewAware != null)
            {
                viewAware.AttachView(view);
            }
        }
    }
}
