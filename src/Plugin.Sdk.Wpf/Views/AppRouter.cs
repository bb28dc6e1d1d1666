/*
 * Window bound to a screen: it sets the screen's View back-reference, sizes itself to its content
 * and displays the router's current view model.
 */
using System;
using System.Windows;
using Plugin.Sdk.Wpf.ViewModels;

namespace Plugin.Sdk.Wpf.Views
{
    public class AppRouter : Window
    {
        public AppRouterScreen ViewModel { get; }

        public AppRouter(AppRouterScreen viewModel)
        {
            ViewModel = viewModel;
            viewModel.View = this;
            SizeToContent = SizeToContent.WidthAndHeight;
            // Invoke assigns Content on the window's own dispatcher thread.
            viewModel.Router.CurrentViewModel.Subscribe(content => Dispatcher.Invoke(() => Content = content));
        }
    }
}
