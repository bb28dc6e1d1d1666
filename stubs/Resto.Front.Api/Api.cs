// Stand-in for iikoFront's plug-in API (Resto.Front.Api), which no registry here serves:
// only what this plug-in calls. iikoFront itself implements and hands in these types.
namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
    }
}
