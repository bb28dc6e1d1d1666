/*
 * Keeps a live count of delivery orders, sorted into New, Overdue and Pending buckets, and drives
 * a shared status button from them. The constructor subscribes to the plugin-wide order status
 * event stream. Each non-null event is sent to the router view's dispatcher, where
 * ChangeOrderStatusHandler applies an insert, update or remove through AddOrderStatus and
 * RemoveOrderStatus. After every event, StatusInfo recomputes CountDeliveryOrders and sends the
 * most urgent bucket's status to the button.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData.Binding;
using Plugin.App.Models;
using Serilog;
using System.Windows.Threading;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using Plugin.Sdk.Wpf.Views;

namespace Plugin.App.Wpf.ViewModel.Widget
{
    /// <summary>
    /// Being a struct, each read of the EntityOrderStatusCollection property yields a copy, but the
    /// copy holds the same three collection references, so Add and Remove through it change the
    /// view model's lists.
    /// </summary>
    public struct EntityOrderStatusCollection
    {
        [Reactive] public ObservableCollectionExtended<EntityOrderStatus> Pending { get; set; }
        [Reactive] public ObservableCollectionExtended<EntityOrderStatus> Overdue { get; set; }
        [Reactive] public ObservableCollectionExtended<EntityOrderStatus> New { get; set; }
    }

    public class StatusPanelViewModel : ReactiveObject, IRoutableViewModel
    {
        private readonly ILogger _logger;
        private readonly Dispatcher _dispatcher;

        [Reactive] public EntityOrderStatusCollection EntityOrderStatusCollection { get; set; }
        [Reactive] public int CountDeliveryOrders { get; set; }

        public StatusPanelViewModel(ILogger logger)
        {
            _logger = logger;
            // Resolved once, at construction. If the router or its view model is missing at that
            // point, the field stays null and the null-conditional Invoke calls drop every later
            // event.
            _dispatcher = Locator.Current.GetService<AppRouter>()?.ViewModel?.View.Dispatcher;
            EntityOrderStatusCollection = new EntityOrderStatusCollection
            {
                New = new ObservableCollectionExtended<EntityOrderStatus>(),
                Overdue = new ObservableCollectionExtended<EntityOrderStatus>(),
                Pending = new ObservableCollectionExtended<EntityOrderStatus>()
            };
            // _disposable already exists here because field initializers run before the
            // constructor body.
            RxPluginEventHelper.ChangeOrderStatusEvent
                .Where(q => q != null)
                .Subscribe(ChangeOrderStatusHandler)
                .DisposeWith(_disposable);
        }

        #region Private Methods

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        private void ChangeOrderStatusHandler(EntityOrderListEvent orderListEvent)
        {
            _dispatcher?.Invoke(() =>
            {
                if (orderListEvent.EventType is OrderListEventType.Insert)
                {
                    AddOrderStatus(orderListEvent.OrderStatusInfo);
                }

                // An update only moves an order that is already tracked. For example, order 7 in
                // Pending that is updated to Overdue is removed from Pending and added to Overdue,
                // while an update for an unknown order is ignored rather than inserted.
                if (orderListEvent.EventType is OrderListEventType.Update)
                {
                    if (RemoveOrderStatus(q => q.OrderId == orderListEvent.OrderStatusInfo.OrderId))
                    {
                        AddOrderStatus(orderListEvent.OrderStatusInfo);
                    }
                }

                if (orderListEvent.EventType is OrderListEventType.Remove)
                {
                    RemoveOrderStatus(q => q.OrderId == orderListEvent.OrderStatusInfo.OrderId);
                }

                // Called inside the dispatcher callback, so its own Invoke runs synchronously on
                // the same thread.
                StatusInfo();
            });
        }

        /// <summary>
        /// Priority is Overdue, then Pending, then New. With New 2, Overdue 0 and Pending 1, the
        /// count becomes 3 and the button gets Pending; with all buckets empty it still gets New.
        /// </summary>
        private void StatusInfo()
        {
            _dispatcher?.Invoke(() =>
            {
                CountDeliveryOrders = EntityOrderStatusCollection.New.Count + EntityOrderStatusCollection.Overdue.Count + EntityOrderStatusCollection.Pending.Count;
                if (EntityOrderStatusCollection.Overdue.Any())
                {
                    RxPluginEventHelper.StatusButton(DeliveryOrderStatus.Overdue);
                }
                else
                {
                    if (EntityOrderStatusCollection.Pending.Any())
                    {
                        RxPluginEventHelper.StatusButton(DeliveryOrderStatus.Pending);
                    }
                    else
                    {
                        RxPluginEventHelper.StatusButton(DeliveryOrderStatus.New);
                    }
                }
            });
        }

        /// <summary>
        /// A status other than these three goes into no bucket and so is not counted.
        /// </summary>
        private void AddOrderStatus(EntityOrderStatus orderStatus)
        {
            if (orderStatus.Status is DeliveryOrderStatus.New)
            {
                EntityOrderStatusCollection.New.Add(orderStatus);
            }

            if (orderStatus.Status is DeliveryOrderStatus.Overdue)
            {
                EntityOrderStatusCollection.Overdue.Add(orderStatus);
            }

            if (orderStatus.Status is DeliveryOrderStatus.Pending)
            {
                EntityOrderStatusCollection.Pending.Add(orderStatus);
            }
        }

        /// <summary>
        /// Searches New, then Overdue, then Pending, and removes only the first match in the first
        /// bucket that has one. It returns false when no bucket matches, which tells the update
        /// path not to re-add.
        /// </summary>
        private bool RemoveOrderStatus(Func<EntityOrderStatus, bool> filter)
        {
            if (EntityOrderStatusCollection.New.Any(filter))
            {
                return EntityOrderStatusCollection.New.Remove(EntityOrderStatusCollection.New.FirstOrDefault(filter));
            }

            if (EntityOrderStatusCollection.Overdue.Any(filter))
            {
                return EntityOrderStatusCollection.Overdue.Remove(EntityOrderStatusCollection.Overdue.FirstOrDefault(filter));
            }

            if (EntityOrderStatusCollection.Pending.Any(filter))
            {
                return EntityOrderStatusCollection.Pending.Remove(EntityOrderStatusCollection.Pending.FirstOrDefault(filter));
            }
            return false;
        }

        #endregion

        #region Implementation of IRoutableViewModel

        public string UrlPathSegment => "StatusPanelViewModel";

        public IScreen HostScreen { get; }
        #endregion
    }
}
