/*
 * Presents the plugin's stored configuration for editing and writes it back. The constructor loads
 * a PluginConfiguration into Settings, and a subscription on Settings copies each value into a
 * separate editable property and regenerates the QR code image. AcceptSettingsCommand builds a
 * fresh PluginConfiguration from those properties, saves it through the configuration service,
 * then closes the hosting view on its dispatcher. Dispose tears down the subscription and clears
 * Settings.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Media;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.UI;
using Splat;
using Plugin.App.Models;
using Plugin.App.Wpf.Extension;
using Plugin.App.Wpf.Resources.Localization;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.ViewModels;
using Serilog;
using ReactiveCommand = ReactiveUI.ReactiveCommand;
using Unit = System.Reactive.Unit;

namespace Plugin.App.Wpf.ViewModel
{
    public class WidgetSettingsViewModel : ReactiveObject, IRoutableViewModel, IDisposable
    {
        #region Private fields

        private readonly ReactiveCommand<Unit, Unit> _acceptSettingsCommand;
        private readonly BaseConfigurationService<PluginConfiguration> _configurationService;
        private readonly ILogger _logger;

        #endregion

        #region Public properties

        [Reactive] public IViewManager ViewManager { get; set; }

        #endregion

        #region Private properties

        /// <summary>
        /// Looked up on each access from HostScreen, so it is null when the host screen is not an
        /// AppRouterScreen.
        /// </summary>
        private System.Windows.Threading.Dispatcher Dispatcher => (HostScreen as AppRouterScreen)?.View.Dispatcher;

        #endregion

        #region Commands implementation

        /// <summary>
        /// Edits made to the properties reach storage only here. Settings itself is not reassigned,
        /// so it keeps the values loaded at construction.
        /// </summary>
        private IObservable<Unit> AcceptSettings()
        {
            return Observable.StartAsync(async () =>
            {
                // When no configuration service was supplied, the save is skipped but the view is
                // still closed.
                _configurationService?.Save(new PluginConfiguration
                {
                    OtherSource = OtherSource,
                    DeliveryClubSource = DeliveryClubSource,
                    OwnDeliverySource = OwnDeliverySource,
                    YandexEatSource = YandexEatSource,
                    IsEnableSoundNotification = IsEnableSoundNotification,
                    MinutesToChangeStatus = MinutesToChangeStatus,
                    StepTimeTransferPreorder = StepTimeTransferPreorder,
                    StepTimeTransferDelivery = StepTimeTransferDelivery
                });
                // Closing goes through the view's dispatcher so the window is touched on its own
                // thread.
                Dispatcher.Invoke(() => (HostScreen as AppRouterScreen)?.View.Close());
            });
        }

        #endregion

        #region Constructor

        public WidgetSettingsViewModel(
            IScreen screen,
            ILogger logger,
            BaseConfigurationService<PluginConfiguration>
                configurationService,
            IViewManager viewManager)
        {
            ViewManager = viewManager;
            _logger = logger;
            _configurationService = configurationService;
            HostScreen = screen;
            // WhenAnyValue emits the current value on subscription, which is null at that moment.
            // The filter skips it and any later null, such as the one set by Dispose.
            this.WhenAnyValue(x => x.Settings)
                .Where(x => x != null)
                .Subscribe(model =>
                {
                    MinutesToChangeStatus = model.MinutesToChangeStatus;
                    YandexEatSource = model.YandexEatSource;
                    DeliveryClubSource = model.DeliveryClubSource;
                    OwnDeliverySource = model.OwnDeliverySource;
                    OtherSource = model.OtherSource;
                    IsEnableSoundNotification = model.IsEnableSoundNotification;
                    StepTimeTransferDelivery = model.StepTimeTransferDelivery;
                    StepTimeTransferPreorder = model.StepTimeTransferPreorder;
                    // The image is rebuilt on every Settings change and does not depend on the
                    // loaded model's values.
                    QrCode = Setting.LinkQrCode.GetQrCode(72);
                }).DisposeWith(_disposable);
            // This assignment fires the subscription above, filling the editable properties from
            // the stored configuration.
            Settings = configurationService.Get();
            // CreateFromObservable calls AcceptSettings afresh on each execution and reports the
            // command as not executable until that observable completes.
            _acceptSettingsCommand = ReactiveCommand.CreateFromObservable(AcceptSettings);
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Initialized at declaration so it exists when the constructor subscribes.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// Set once the first Dispose(bool) call finishes, so repeated calls do nothing.
        /// </summary>
        private bool _disposedValue;

        [Reactive] public DrawingImage QrCode { get; set; }
        [Reactive] public PluginConfiguration Settings { get; set; }
        [Reactive] public int MinutesToChangeStatus { get; set; }
        [Reactive] public int StepTimeTransferDelivery { get; set; }
        [Reactive] public int StepTimeTransferPreorder { get; set; }
        [Reactive] public string YandexEatSource { get; set; }
        [Reactive] public string DeliveryClubSource { get; set; }
        [Reactive] public string OwnDeliverySource { get; set; }
        [Reactive] public string OtherSource { get; set; }
        [Reactive] public bool IsEnableSoundNotification { get; set; }
        public ICommand AcceptSettingsCommand => _acceptSettingsCommand;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, the subscriptions are disposed as well. From the finalizer, only
        /// Settings is cleared, since other managed objects may already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _disposable?.Dispose();
                }

                Settings = null;
                _disposedValue = true;
            }
        }

        ~WidgetSettingsViewModel()
        {
            Dispose(false);
        }

        #endregion

        #region Implementation of IRoutableViewModel

        public string UrlPathSegment => "WidgetSettingsViewModel";

        public IScreen HostScreen { get; }

        #endregion
    }
}
