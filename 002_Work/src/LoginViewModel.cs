/*
 * Holds a PIN and builds a login request that pairs it with the given action string.
 */
using System;

namespace Work
{
    public class LoginViewModel
    {
        public string Pin { get; set; }
        public LoginModelRequest GenerateLoginRequest(string action)
        {
            return new LoginModelRequest
            {
                Action = action,
                Pin = this.Pin
            };
        }
    }
}
