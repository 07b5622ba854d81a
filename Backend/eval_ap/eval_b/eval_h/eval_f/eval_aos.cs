using System;
namespace eval_ap.eval_b.eval_h.eval_f
{
	/// <summary>
	/// Carries the two state values given by the thrower. Register passes 0 and the id that was
	/// already registered.
	/// </summary>
	class DfaStateException : Exception
	{
		public Int32 GetNewState()
		{
			return newState;
		}

		public Int32 GetCurrentState()
		{
			return currentState;
		}

		/// <summary>
		/// Exception constructor
		/// </summary>
		/// <param name="message"></param>
		/// <param name="currentState"></param>
		/// <param name="newState"></param>
		public DfaStateException(string message, int currentState, int newState)
			: base(message)
		{
			this.currentState = currentState;
			this.newState = newState;
		}
		/// <summary>
		/// Current DFA state
		/// </summary>
		private Int32 currentState;
		/// <summary>
		/// Expected DFA state
		/// </summary> 
		private Int32 newState;
	}
}
