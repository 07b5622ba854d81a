/*
 * Holds an application user's identifiers, email and linked Ticket as settable properties on an
 * EntityBase-derived model.
 */
using System;
namespace VeltaZa.Backend.Endpoint.Application.Model
{
    internal class ApplicationUser : EntityBase
    {
        public string UserId { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        [System.NonSerialized]
        private string _ticket;
        public VeltaZa.Backend.Endpoint.Application.Model.Ticket Ticket { get; set; }
    }
}
