using System;
using System.IO;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    /// <summary>
    /// This exception is thrown if anything goes wrong with an applescript process
    /// </summary>
    [Serializable()]
    public class ApplescriptException : Exception
    {
        private string _scriptSource;
        private string _exceptionTimeStamp;
        private Stream _document;
        private string _documentName;
        private Exception _originalException;
        private string _scriptName;
        private IAppContext _context;

        /// <summary>
        /// If an document is included in this applescript process, this will be that document
        /// </summary>
        public Stream Document
        {
            get { return _document; }
        }

        /// <summary>
        /// This is the script source code that was being run at the time of the exception
        /// </summary>
        public string ScriptSource
        {
            get { return _scriptSource; }
        }

        /// <summary>
        /// This is a timestamp for log file keeping
        /// </summary>
        public string ExecptionTimeStamp
        {
            get { return _exceptionTimeStamp; }
        }

        /// <summary>
        /// Name of the included document (if applicable), for log file keeping
        /// </summary>
        public string DocumentName
        {
            get { return _documentName; }
        }

        /// <summary>
        /// This is the exception that was encountered
        /// </summary>
        public Exception OriginalException
        {
            get
            {
                return _originalException;
            }
        }

        /// <summary>
        /// This is the name of the script that was being run
        /// </summary>
        public string ScriptName
        {
            get { return _scriptName; }
        }

        /// <summary>
        /// Current context
        /// </summary>
        public IAppContext Context
        {
            get
            {
                return _context;
            }
        }

        /// <summary>
        /// Simple constructor for all applescript exceptions
        /// </summary>
        public ApplescriptException(IAppContext context, string scriptName, string scriptSource, Exception originalException, string timestamp)
        {
            // The base Exception gets no message or inner exception, so InnerException stays null.
            // The wrapped error is only reachable through OriginalException. Document and
            // DocumentName stay null on this path.
            _context = context;
            // The timestamp is kept as the caller's string and is never parsed or checked.
            _exceptionTimeStamp = timestamp;
            _originalException = originalException;
            _scriptSource = scriptSource;
            _scriptName = scriptName;
        }

        /// <summary>
        /// Used when applescript process includes document (e.g. when calling saveAs)
        /// </summary>
        public ApplescriptException(IAppContext context, string scriptName, string scriptSource, Exception originalException, string timestamp, Stream document, string documentName)
        {
            _context = context;
            _exceptionTimeStamp = timestamp;
            _originalException = originalException;
            _scriptSource = scriptSource;
            // The stream is stored as passed. This class neither copies nor disposes it, so the
            // caller keeps ownership.
            _document = document;
            _documentName = documentName;
            _scriptName = scriptName;
        }

        /// <summary>
        /// Provides a visible error message
        /// </summary>
        public override string Message
        {
            get
            {
                // originalException must not be null, because its Message is read here with no
                // null check. The text comes out as "Applescript[scriptName]: original message".
                return "Applescript[" + _scriptName + "]: " + _originalException.Message;
            }
        }
    }
}
