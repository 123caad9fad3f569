/*
 * Implements the client error-handler contract: exceptions are sent to Raygun in the background,
 * and the other four handlers do nothing.
 */
using System;
using Mindscape.Raygun4Net;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    public class ErrorHandler : CALDATRO.Client.IErrorHandler
    {
        public ErrorHandler()
        {
        }

		public void HandleUnauthorized()
		{
		}

		public void HandleExpired()
		{
		}

		public void HandleNoConnection()
		{
		}

		public void HandleErrorMessage(string message)
		{
		}

		public void HandleException(Exception ex)
		{
            RaygunClient.Current.SendInBackground(ex);
		}
	}
}
