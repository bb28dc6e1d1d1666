/*
 * Process-wide publish/subscribe hub: two static Rx subjects carry order-list change events and
 * status-button states from any publisher to every current subscriber.
 */
using System;
using System.Reactive.Subjects;
using Plugin.App.Enums;
using Plugin.App.Models;

namespace Plugin.App.Helpers
{
    public static class RxPluginEventHelper
    {
        /// <summary>
        /// A plain Subject replays nothing, so a subscriber that attaches after a value was
        /// published never sees that value.
        /// </summary>
        private static readonly Subject<EntityOrderListEvent> OrderStatusSubject = new Subject<EntityOrderListEvent>();
        private static readonly Subject<DeliveryOrderStatus> StatusButtonSubject = new Subject<DeliveryOrderStatus>();

        /// <summary>
        /// Exposed only as IObservable, so subscribers cannot push values into the stream.
        /// </summary>
        public static IObservable<EntityOrderListEvent> ChangeOrderStatusEvent => OrderStatusSubject;

        public static IObservable<DeliveryOrderStatus> StatusButtonEvent => StatusButtonSubject;

        public static void ChangeOrderStatus(EntityOrderListEvent orderListEvent) => OrderStatusSubject.OnNext(orderListEvent);

        public static void StatusButton(DeliveryOrderStatus status) => StatusButtonSubject.OnNext(status);
    }
}
