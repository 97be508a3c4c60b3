using System;
using System.Collections.Generic;
using Pewter.Core;
using Pewter.Core.Messaging;
using Xunit;

namespace Game.Tests.Core
{
	public class HubTests
	{
		private class Listener : IMessageSubscriber
		{
			public readonly List<object> Received = new List<object>();
			public Action OnMessage;

			public void HandleMessage<T>(int messageType, T data) where T : struct
			{
				Received.Add(data);
				if (OnMessage != null) OnMessage();
			}
		}

		[Fact]
		public void TheMessageBusDeliversPayloadsToSubscribersUntilTheyUnsubscribe()
		{
			var bus = new MessageBus();
			var listener = new Listener();
			bus.Subscribe(7, listener);

			bus.BroadcastMessage(7, 0.5f);
			bus.BroadcastMessage(8, 1f);
			bus.Unsubscribe(7, listener);
			bus.BroadcastMessage(7, 2f);

			Assert.Equal(new object[] { 0.5f }, listener.Received);

			// One that leaves while it hears a message keeps it from no one after it.
			var leaving = new Listener();
			leaving.OnMessage = () => bus.Unsubscribe(9, leaving);
			bus.Subscribe(9, leaving);
			bus.Subscribe(9, listener);
			bus.BroadcastMessage(9, 3f);
			Assert.Equal(new object[] { 0.5f, 3f }, listener.Received);
		}

		[Fact]
		public void ThePlatformCannotBeUsedBeforeItIsSet()
		{
			Hub.SetPlatform(null);
			Assert.Throws<InvalidOperationException>(() => Hub.Platform);
		}
	}
}
