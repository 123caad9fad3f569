/*
 * Keeps the error messages of a service's latest call. The services clear the list at the start of
 * their calls, then add one ErrorMessage per failure with its type, and callers read Errors or the
 * joined text.
 */
using CALDATRO.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDATRO.Client
{
    public abstract class BaseService
    {
        private List<ErrorMessage> _errors = new List<ErrorMessage>();

        public List<ErrorMessage> Errors
        {
            get { return _errors; }
        }

        public string ErrorListMessage
        {
            // One message per line, in the order they were added; empty when there are no errors.
            get { return string.Join(Environment.NewLine, _errors.Select(x => x.Message)); }
        }

        protected void ClearErrors()
        {
            _errors.Clear();
        }

        protected void AddError(string message, Enums.ErrorMessageType errorType)
        {
            ErrorMessage error = new ErrorMessage(message);
            error.ErrorType = errorType;
            _errors.Add(error);
        }
    }
}
