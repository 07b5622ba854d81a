/*
 * An exception that holds the action envelope being handled, along with a message and an optional
 * inner exception.
 */
using System;
using Priravio;

internal class StoreException : Exception {
    private readonly ActionEnvelope context;

    public StoreException(ActionEnvelope context, string message, Exception innerException = null) : base(message, innerException) {
        this.context = context;
    }
}
