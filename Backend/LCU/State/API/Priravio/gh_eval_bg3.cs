/*
 * Store failure exception that keeps its gh_eval_bg1 origin along with the message and optional
 * inner exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace LCU.State.API.Priravio
{
	internal class StoreException : Exception
	{
		public StoreException(gh_eval_bg1 origin, string message, Exception innerException = null) : base(message, innerException)
		{
			this.origin = origin;
		}

		private readonly gh_eval_bg1 origin;
	}
}
