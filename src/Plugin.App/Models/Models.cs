/*
 * Plain data types: an order id with its delivery status, an order-list event wrapping one, and
 * the plug-in settings that BaseConfigurationService stores as XML.
 */
using System;
using Plugin.App.Enums;

namespace Plugin.App.Models
{
    public class EntityOrderStatus
    {
        public Guid OrderId { get; set; }
        public DeliveryOrderStatus Status { get; set; }
    }

    public class EntityOrderListEvent
    {
        public OrderListEventType EventType { get; set; }
        public EntityOrderStatus OrderStatusInfo { get; set; }
    }

    /// <summary>
    /// XmlSerializer and the new() constraint use the implicit public parameterless constructor and
    /// public settable properties. Unset strings stay null and unset numbers stay zero.
    /// </summary>
    public class PluginConfiguration
    {
        public string YandexEatSource { get; set; }
        public string DeliveryClubSource { get; set; }
        public string OwnDeliverySource { get; set; }
        public string OtherSource { get; set; }
        public bool IsEnableSoundNotification { get; set; }
        public int MinutesToChangeStatus { get; set; }
        public int StepTimeTransferDelivery { get; set; }
        public int StepTimeTransferPreorder { get; set; }
    }
}
