/*
 * Delivery order statuses, and the kinds of change made to an order list.
 */
namespace Plugin.App.Enums
{
    public enum DeliveryOrderStatus
    {
        New,
        Pending,
        Overdue
    }

    public enum OrderListEventType
    {
        Insert,
        Update,
        Remove
    }
}
