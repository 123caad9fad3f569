/*
 * The outcome of a login: status, session, customer and a message.
 */
using System;

namespace CALDATRO.Model
{
    public class LoginResult
    {
        public Enums.LoginStatus Status { get; set; }

        public Session Session { get; set; }

        public Customer Customer { get; set; }

        public String Message { get; set; }
    }
}
