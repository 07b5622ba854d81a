using System;

namespace Priravio;

internal class ActionDispatchException(ActionEnvelope action, string message, Exception? innerException = null) : Exception(message, innerException)
{
	private readonly ActionEnvelope _action = action;
}
