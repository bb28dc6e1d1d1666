// Stand-in for iikoFront's plug-in API (Resto.Front.Api), which no registry here serves:
// only what this plug-in calls. iikoFront itself implements and hands in these types.
using System;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface IReceiptPrinter
    {
    }

    public interface IOperationService
    {
        IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback);
    }

    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
    }
}
