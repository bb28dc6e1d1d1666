/*
 * ReactiveUI screen that holds a navigation stack and the window that displays it.
 */
using System.Windows;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.ViewModels
{
    public class AppRouterScreen : IScreen
    {
        public RoutingState Router { get; } = new RoutingState();

        public Window View { get; set; }
    }
}
