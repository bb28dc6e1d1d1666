/*
 * Runs the plug-in's WPF user interface on its own STA thread with a dispatcher loop. The
 * constructor starts that thread, which opens a status panel window, registers it with Splat's
 * locator and recolours its StatusBrush resource on each status button event. The constructor then
 * waits until the thread has captured its dispatcher. A plugins-menu button opens a settings
 * window on that same dispatcher, and Dispose releases the subscriptions before stopping the loop.
 */
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows.Media;
using System.Windows.Threading;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModel;
using Plugin.App.Wpf.ViewModel.Widget;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;
using Resto.Front.Api;
using Serilog;
using Splat;

namespace Plugin.App.Front
{
    public class FrontPlugin : IFrontPlugin
    {
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private Dispatcher _dispatcher;

        public FrontPlugin()
        {
            var configurationService = new BaseConfigurationService<PluginConfiguration>(
                Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "settings.xml"));
            // Without this wait, the constructor could return while _dispatcher is still null, and
            // then the menu callback or Dispose would fail.
            using (var started = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    _dispatcher = Dispatcher.CurrentDispatcher;
                    // ReactiveUI's main-thread work is scheduled onto this plug-in thread.
                    RxApp.MainThreadScheduler = new DispatcherScheduler(_dispatcher);
                    var widget = Open(new AppRouterScreen());
                    Locator.CurrentMutable.RegisterConstant(widget);
                    widget.ViewModel.Router.Navigate.Execute(new StatusPanelViewModel(Log.Logger)).Subscribe();
                    // Overdue gives red, Pending gives orange, and New or any other value gives
                    // green.
                    _disposable.Add(RxPluginEventHelper.StatusButtonEvent.Subscribe(status => widget.Resources["StatusBrush"] =
                        status == DeliveryOrderStatus.Overdue ? Brushes.Red : status == DeliveryOrderStatus.Pending ? Brushes.Orange : Brushes.Green));
                    // Signalled before Dispatcher.Run, which blocks this thread until the
                    // dispatcher shuts down.
                    started.Set();
                    Dispatcher.Run();
                });
                // WPF windows require a single-threaded apartment.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                started.Wait();
            }

            // The callback comes from the host, so Invoke moves the window creation onto the
            // plug-in's UI thread.
            _disposable.Add(PluginContext.Operations.AddButtonToPluginsMenu("Delivery widget settings", args => _dispatcher.Invoke(() =>
            {
                var screen = new AppRouterScreen();
                Open(screen);
                screen.Router.Navigate.Execute(new WidgetSettingsViewModel(screen, Log.Logger, configurationService, args.vm)).Subscribe();
            })));
        }

        private static AppRouter Open(AppRouterScreen screen)
        {
            var router = new AppRouter(screen) { Resources = new Screens() };
            router.Show();
            return router;
        }

        public void Dispose()
        {
            _disposable.Dispose();
            // Ends Dispatcher.Run on the UI thread so that thread can finish.
            _dispatcher.InvokeShutdown();
        }
    }
}
