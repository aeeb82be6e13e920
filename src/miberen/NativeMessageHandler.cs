using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace miberen
{
	/// <summary>
	/// Interface for a native message receiver. <see cref="NativeMessageHandler"/>.
	/// </summary>
	public interface INativeMessageReceiver
	{
		/// <summary>
		/// Callback invoked from the main loop when a native message has been recieved for this receiver.
		/// </summary>
		/// <param name="callbackMethod"> The callback method in the internal native enumeration. </param>
		/// <param name="moduleIdentifier"> The native module identifier. </param>
		/// <param name="messageArguments"> Message arguments. </param>
		/// <param name="binaryData"> Message binary data. </param>
		void OnNativeMessageReceived( int callbackMethod, string moduleIdentifier, string[] messageArguments, byte[] binaryData );
	}

	public class NativeMessage
	{
		public NativeMessage(int callbackObject, int callbackMethod, string moduleIdentifier, string[] messageArguments, byte[] messageData)
		{
			CallbackObject = callbackObject;
			CallbackMethod = callbackMethod;
			ModuleIdentifier = moduleIdentifier;
			MessageArguments = messageArguments;
			MessageData = messageData;
		}
		
		public int CallbackObject { get; private set; }
		public int CallbackMethod { get; private set; }
		public string ModuleIdentifier { get; private set; }
		public string[] MessageArguments { get; private set; }
		public byte[] MessageData { get; private set; }
	}

	public class NativeMessageHandler
	{
		public static void FireNativeCallback(int callbackObject, int callbackMethod, string moduleIdentifier)
		{
			FireNativeCallback(callbackObject, callbackMethod, moduleIdentifier, null, null);
		}

		public static void FireNativeCallback(int callbackObject, int callbackMethod, string moduleIdentifier, string[] messageArguments)
		{
			FireNativeCallback(callbackObject, callbackMethod, moduleIdentifier, messageArguments, null);
		}

		public static void FireNativeCallback(int callbackObject, int callbackMethod, string moduleIdentifier, string[] messageArguments, byte[] binaryData)
		{
			// Zero is never handed out as a receiver id, so messages addressed to it are dropped
			// here.
			if(callbackObject != 0)
			{
				NativeMessage message;
				lock(messageLock)
				{
					message = new NativeMessage(callbackObject, callbackMethod, moduleIdentifier, messageArguments, binaryData);
					sBufferedMessages.Add(message);
				}
			}
		}

		/// <summary>
		/// Registration and removal take no lock, so call them from the main loop only.
		/// </summary>
		public static int RegisterMessageReceiver( INativeMessageReceiver receiver )
		{
			// Ids start at 1 and only increase, so an id is not reused after unregistering.
			int receiverIdentifier = ++sNextReceiverIdentifier;
			sRegisteredreceivers.Add(receiverIdentifier, receiver);
			
			return receiverIdentifier;
		}

		public static void UnregisterMessageReceiver(int receiverIdentifier)
		{
			sRegisteredreceivers.Remove(receiverIdentifier);
		}

		public static void ProcessMessages()
		{
			List<NativeMessage> bufferedMessages;
			// Swaps the two lists under the lock instead of copying, so producer threads only ever
			// touch the buffered list while the main loop reads the current one.
			lock (messageLock) 
			{
				bufferedMessages = sBufferedMessages;
				sBufferedMessages = sCurrentMessages;
				sCurrentMessages = bufferedMessages;	
			}

			// Runs outside the lock, so a receiver may call FireNativeCallback without
			// deadlocking; those messages land in the other list and wait for the next call.
			try
			{
				foreach (var message in sCurrentMessages) 
				{
					if(message.CallbackObject != 0)
					{
						INativeMessageReceiver receiver = null;
						// Messages for an unregistered or already removed id are silently discarded.
						if(sRegisteredreceivers.TryGetValue(message.CallbackObject, out receiver))
						{
							receiver.OnNativeMessageReceived(message.CallbackMethod, message.ModuleIdentifier, message.MessageArguments, message.MessageData);
						}
					}
				}
			}
			finally
			{
				// Clearing leaves the list empty for reuse as the buffer on the next swap, even
				// when a receiver threw.
				sCurrentMessages.Clear();
			}
		}
		
		// Receiver management
		static int sNextReceiverIdentifier = 0;
		static Dictionary<int, INativeMessageReceiver> sRegisteredreceivers = new Dictionary<int, INativeMessageReceiver>();
		
		// Message queueing
		static List<NativeMessage> sCurrentMessages = new List<NativeMessage>();
		static List<NativeMessage> sBufferedMessages = new List<NativeMessage>();
		static object messageLock = new object();
	}
}
