using System;
using System.Collections.Generic;

namespace miberen {

	/// <summary>
	/// Native message receiver which calls actions given from code.
	/// 
	/// The native side is handed the receiver id of the Instance as callback object and the id
	/// returned by CreateReceiver as callback method; the message then calls that action.
	/// </summary>
	public class LambdaReceiver: INativeMessageReceiver {

		/// <summary>
		/// The single receiver, registered with the NativeMessageHandler on first use.
		/// </summary>
		public static readonly LambdaReceiver Instance = new LambdaReceiver();

		private int mReceiverIdentifier;
		private int mLastActionIdentifier = 0;
		private Dictionary<int, Action<string[], byte[]>> mActions = new Dictionary<int, Action<string[], byte[]>>();
		private HashSet<int> mOneShotActions = new HashSet<int>();

		private LambdaReceiver() {
			mReceiverIdentifier = NativeMessageHandler.RegisterMessageReceiver( this );
		}

		public int GetReceiverId() {
			return mReceiverIdentifier;
		}

		/// <summary>
		/// Stores an action to be called by native messages.
		/// </summary>
		/// <returns>The identifier of the action, to be sent as the message's callback method.</returns>
		/// <param name="action">Action called with the message's arguments and binary data.</param>
		/// <param name="oneShot">Whether the action is forgotten after its first call.</param>
		public static int CreateReceiver( Action<string[], byte[]> action, bool oneShot ) {
			int actionIdentifier = ++Instance.mLastActionIdentifier;
			Instance.mActions.Add( actionIdentifier, action );
			if( oneShot ) {
				Instance.mOneShotActions.Add( actionIdentifier );
			}
			return actionIdentifier;
		}

		/// <summary>
		/// Calls the action stored under the callback method; unknown identifiers are ignored.
		/// </summary>
		public void OnNativeMessageReceived( int callbackMethod, string moduleIdentifier, string[] messageArguments, byte[] binaryData ) {
			Action<string[], byte[]> action;
			if( mActions.TryGetValue( callbackMethod, out action ) ) {
				if( mOneShotActions.Remove( callbackMethod ) ) {
					mActions.Remove( callbackMethod );
				}
				action( messageArguments, binaryData );
			}
		}

	}

}
