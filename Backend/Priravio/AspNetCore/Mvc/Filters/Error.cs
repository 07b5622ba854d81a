using Priravio.Components.ModelBinding;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Priravio.AspNetCore.Mvc.Filters
{
    /// <summary>
    /// A serializable error.
    /// </summary>
    /// <seealso cref="System.Exception" />
    [Serializable]
    public class Error
    {
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the exception identifier.
        /// </summary>
        /// <value>The exception identifier.</value>
        public string ExceptionId { get; set; }

        /// <summary>
        /// Gets or sets the severity.
        /// </summary>
        /// <value>The severity.</value>
        public Severity Severity { get; set; }

        /// <summary>
        /// Gets or sets the state of the model.
        /// </summary>
        /// <value>The state of the model.</value>
        public ModelStateDictionary ModelState { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        public IDictionary<object, object> Items { get; set; }

        /// <summary>
        /// Gets or sets the custom data.
        /// </summary>
        /// <value>The custom data.</value>
        public object CustomData { get; set; }
    }
}
