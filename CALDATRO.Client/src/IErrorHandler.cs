/*
 * Single-method contract that receives an exception to deal with.
 */
using System;

namespace CALDATRO.Client
{
    public interface IErrorHandler
    {
        void HandleException(Exception ex);
    }
}
