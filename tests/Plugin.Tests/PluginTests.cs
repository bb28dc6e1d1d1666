/*
 * Two xUnit tests. The first checks that BaseConfigurationService gives defaults when no file
 * exists and reads saved values back through a fresh instance. The second checks that each value
 * published through RxPluginEventHelper reaches subscribers of its stream exactly once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Xunit;

namespace Plugin.Tests
{
    public class PluginTests
    {
        [Fact]
        public void SettingsAreNewBeforeAnySaveAndComeBackAfterSave()
        {
            // A random GUID name in the temp folder ensures no file exists yet, so the first Get
            // takes the default branch.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            var service = new BaseConfigurationService<PluginConfiguration>(path);
            Assert.Null(service.Get().YandexEatSource);

            service.Save(new PluginConfiguration { YandexEatSource = "yandex", IsEnableSoundNotification = true, StepTimeTransferPreorder = 15 });
            // A separate instance proves the values come back from the file, not from the saving
            // object.
            var saved = new BaseConfigurationService<PluginConfiguration>(path).Get();
            // The file is deleted before the asserts so that a failing assert still leaves no file
            // behind.
            File.Delete(path);

            Assert.Equal("yandex", saved.YandexEatSource);
            Assert.True(saved.IsEnableSoundNotification);
            Assert.Equal(15, saved.StepTimeTransferPreorder);
        }

        [Fact]
        public void PublishedEventsReachThePanelAndStatusButtonStreams()
        {
            var events = new List<EntityOrderListEvent>();
            var statuses = new List<DeliveryOrderStatus>();
            // Disposing the subscriptions detaches these lists from the static subjects once the
            // test ends.
            using (RxPluginEventHelper.ChangeOrderStatusEvent.Subscribe(events.Add))
            using (RxPluginEventHelper.StatusButtonEvent.Subscribe(statuses.Add))
            {
                var orderListEvent = new EntityOrderListEvent { EventType = OrderListEventType.Insert };
                RxPluginEventHelper.ChangeOrderStatus(orderListEvent);
                RxPluginEventHelper.StatusButton(DeliveryOrderStatus.Overdue);

                // Assert.Single fails on zero or several events, and Assert.Same requires the very
                // instance that was published.
                Assert.Same(orderListEvent, Assert.Single(events));
                Assert.Equal(DeliveryOrderStatus.Overdue, Assert.Single(statuses));
            }
        }
    }
}
