/*
 * Holds an error's text and type. ToString returns the text alone, or null when no text is set.
 */
using System;

namespace CALDATRO.Model
{
    public class ErrorMessage
    {
        public ErrorMessage()
        {
        }

        public ErrorMessage(String message)
        {
            this.Message = message;
        }

        public String Message { get; set; }

        public Enums.ErrorMessageType ErrorType { get; set; }

        public override String ToString()
        {
            return this.Message;
        }
    }
}
