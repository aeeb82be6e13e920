/*
 * Checks the native message queue and plugin startup. A receiver registered with
 * NativeMessageHandler gets an id, and callbacks fired for that id from another thread are held
 * until ProcessMessages hands them over on the calling thread. The tests follow that queue through
 * an unknown id, unregistering and a receiver that throws. They then check that
 * PluginRegistry.Startup registers plugins and leaves a CoreFrameworkObject in the scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using galrerel;
using miberen;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FrameworkTests : TestWorld
	{
		/// <summary>
		/// Records each delivery as "method:module:args" so a test can compare the whole history
		/// with one array; the binary data is ignored.
		/// </summary>
		class Receiver : INativeMessageReceiver
		{
			public readonly List<string> Received = new List<string>();
			public void OnNativeMessageReceived(int callbackMethod, string moduleIdentifier, string[] messageArguments, byte[] binaryData)
			{
				Received.Add(callbackMethod + ":" + moduleIdentifier + ":" + string.Join(",", messageArguments));
			}
		}

		[Fact]
		public void MessageFromAnotherThreadArrivesOnlyWhenProcessed()
		{
			var receiver = new Receiver();
			int id = NativeMessageHandler.RegisterMessageReceiver(receiver);
			var thread = new Thread(() =>
			{
				NativeMessageHandler.FireNativeCallback(id, 3, "Module", new[] { "a" });
				// No receiver is registered under an id 1000 past the real one, and the assertions
				// below expect this message to be dropped without reaching this receiver.
				NativeMessageHandler.FireNativeCallback(id + 1000, 3, "Nobody", new[] { "b" });
			});
			thread.Start();
			// Joining first ensures both callbacks were fired, so the empty list shows that
			// delivery waits for ProcessMessages rather than racing the thread.
			thread.Join();
			Assert.Empty(receiver.Received);

			NativeMessageHandler.ProcessMessages();

			Assert.Equal(new[] { "3:Module:a" }, receiver.Received);
			// After unregistering, a message for the same id is no longer delivered, so the list
			// still holds only its first entry.
			NativeMessageHandler.UnregisterMessageReceiver(id);
			NativeMessageHandler.FireNativeCallback(id, 4, "Module", new[] { "c" });
			NativeMessageHandler.ProcessMessages();
			Assert.Single(receiver.Received);
		}

		/// <summary>
		/// Counts each call before throwing, so a test can tell how often the same message was
		/// handed over.
		/// </summary>
		class ThrowingReceiver : INativeMessageReceiver
		{
			public int Calls;
			public void OnNativeMessageReceived(int callbackMethod, string moduleIdentifier, string[] messageArguments, byte[] binaryData)
			{
				Calls++;
				throw new System.InvalidOperationException("receiver failed");
			}
		}

		[Fact]
		public void AMessageWhoseReceiverThrowsIsNotDeliveredAgain()
		{
			var thrower = new ThrowingReceiver();
			int id = NativeMessageHandler.RegisterMessageReceiver(thrower);
			NativeMessageHandler.FireNativeCallback(id, 1, "Module", new[] { "a" });
			Assert.Throws<System.InvalidOperationException>(() => NativeMessageHandler.ProcessMessages());

			// These two pumps would deliver the message again if the failed one were still queued;
			// Calls staying at 1 shows it was taken off the queue before the exception came out.
			NativeMessageHandler.ProcessMessages();
			NativeMessageHandler.ProcessMessages();

			Assert.Equal(1, thrower.Calls);
			NativeMessageHandler.UnregisterMessageReceiver(id);
		}

		[Fact]
		public void StartupRegistersPluginsAndStartsTheMessagePump()
		{
			PluginRegistry.Startup();

			Assert.Contains(PluginRegistry.GetRegisteredPlugins(), p => p.Name == "BillingManager");
			Assert.True(PluginRegistry.GetModuleTemplates(typeof(BillingManager)).ContainsKey("googleplay"));
			Assert.NotNull(Object.FindObjectOfType<CoreFrameworkObject>());
		}
	}
}
