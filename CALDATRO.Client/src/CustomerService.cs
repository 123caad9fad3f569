/*
 * Runs the account side of the client: sign-in, licence validation, free trial, password reset,
 * logout, upload and the locally stored customer. Server calls go through clients made by the
 * context's ClientFactory. An HttpRequestException becomes an entry in Errors and, for sign-in
 * calls, a LoginResult built by RequestFailed. When the server accepts, StoreLicense writes a
 * licence file beside the database, sets the context token and upserts the customer, its settings
 * and its local info, which GetCurrentCustomer later reads back by the licence's customer ID.
 */
using CALDATRO.Client.Clients;
using CALDATRO.Client.Repositories;
using CALDATRO.Model;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace CALDATRO.Client
{
    public class CustomerService : BaseService
    {
        /// <summary>
        /// Shown in place of the exception text whenever a request failed without any HTTP status.
        /// </summary>
        public const string NoConnectionMessage = "Sorry, but we are unable to connect to the CALDATRO Servers at this time.";
        public const string LicenseFileName = "License.json";

        private IAppContext _context;

        public CustomerService(IAppContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Signs in and activates this machine; on success the licence is stored for the next start.
        /// </summary>
        public LoginResult Activate(string email, string password)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("Activate: [" + email + "]");

            // Basic credentials: the UTF-8 bytes of "email:password" in Base64. This same string
            // is sent now and stored as the token for later requests.
            string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(email + ":" + password));

            LoginResult result;
            try
            {
                result = _context.ClientFactory.NewActivationClient(_context).Activate(token);
            }
            catch (HttpRequestException ex)
            {
                // A request error means there is no usable answer; RequestFailed picks
                // NoConnection or Unknown depending on whether the server returned a status.
                return RequestFailed(ex, Enums.LoginStatus.NoConnection);
            }

            // Any status other than Ok leaves the stored licence and token unchanged and reports
            // the server's message.
            if (result.Status == Enums.LoginStatus.Ok)
            {
                StoreLicense(result, token);
            }
            else
            {
                AddResultError(result);
            }

            return result;
        }

        /// <summary>
        /// Checks the stored licence with the server at start.
        /// </summary>
        public LoginResult ValidateActivation()
        {
            ClearErrors();
            _context.DebugLog.LogMessage("ValidateActivation: [" + _context.Email + "]");

            LoginResult result;
            try
            {
                result = _context.ClientFactory.NewActivationClient(_context).ValidateActivation();
            }
            catch (HttpRequestException ex)
            {
                return RequestFailed(ex, Enums.LoginStatus.NoConnection);
            }

            // Warning still counts as valid: the licence is rewritten with the current token, so
            // its customer data and expiry are refreshed from the answer.
            if (result.Status == Enums.LoginStatus.Ok || result.Status == Enums.LoginStatus.Warning)
            {
                StoreLicense(result, _context.Token);
            }
            else
            {
                AddResultError(result);
            }

            return result;
        }

        public LoginResult StartTrial(Customer customer)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("StartTrial: [" + customer.Email + "]");

            LoginResult result;
            try
            {
                result = _context.ClientFactory.NewFreeTrialClient(_context).StartTrial(customer);
            }
            catch (HttpRequestException ex)
            {
                // Uses NoServerConnection as its no-status result, where the activation calls use
                // NoConnection.
                return RequestFailed(ex, Enums.LoginStatus.NoServerConnection);
            }

            // The trial is stored only on Success; the token is built from the customer's email
            // and password the same way as in Activate.
            if (result.Status == Enums.LoginStatus.Success)
            {
                StoreLicense(result, Convert.ToBase64String(Encoding.UTF8.GetBytes(customer.Email + ":" + customer.Password)));
            }
            else
            {
                AddResultError(result);
            }

            return result;
        }

        public void SendResetPasswordEmail(string email)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("SendResetPasswordEmail: [" + email + "]");

            try
            {
                // The server's reply text is only logged; success leaves Errors empty.
                string answer = _context.ClientFactory.NewPasswordResetClient(_context).SendResetPasswordEmail(email);
                _context.DebugLog.LogMessage("SendResetPasswordEmail: " + answer);
            }
            catch (HttpRequestException ex)
            {
                AddRequestError(ex);
            }
        }

        /// <summary>
        /// Forgets the stored licence: the next start goes to the login window.
        /// </summary>
        public void Logout()
        {
            ClearErrors();
            _context.DebugLog.LogMessage("Logout: [" + _context.Email + "]");

            string licenseFile = GetLicenseFilePath();
            // Only the licence file and the in-memory token are cleared; the customer's rows in
            // the local database stay.
            if (_context.FileOperations.DoesFileExist(licenseFile))
            {
                _context.FileOperations.DeleteFile(licenseFile);
            }

            _context.Token = "";
        }

        public Customer GetCurrentCustomer()
        {
            ClearErrors();

            // Reads the three local tables by the licence's customer ID; no server call is made.
            int customerId = _context.License.CustomerID;
            _context.DebugLog.LogMessage("GetCurrentCustomer: [" + customerId.ToString() + "]");

            Customer customer = _context.RepositoryFactory.NewCustomerRepository(_context).Get(customerId);
            customer.CustomerSettings = _context.RepositoryFactory.NewCustomerSetttingsRepository(_context).Get(customerId);
            customer.LocalInfo = _context.RepositoryFactory.NewLocalInfoRepository(_context).Get(customerId);

            return customer;
        }

        public void UpdateCustomer(Customer customer)
        {
            ClearErrors();
            _context.DebugLog.LogObject("UpdateCustomer", customer);

            _context.RepositoryFactory.NewCustomerRepository(_context).Update(customer);

            // Settings carry their own CustomerID, copied here so that SaveCustomerSettings
            // matches this customer's row.
            customer.CustomerSettings.CustomerID = customer.CustomerID;
            SaveCustomerSettings(customer.CustomerSettings);
        }

        public Customer GetDefaultUserInfo()
        {
            ClearErrors();

            Customer userInfo = _context.PlatformOperations.GetDefaultUserInfo();
            _context.DebugLog.LogObject("GetDefaultUserInfo", userInfo);

            return userInfo;
        }

        public void UpdateSupportUpdatePromptDate(int customerId)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("UpdateSupportUpdatePromptDate: [" + customerId.ToString() + "]");

            ILocalInfoRepository localInfoRepository = _context.RepositoryFactory.NewLocalInfoRepository(_context);
            LocalInfo localInfo = localInfoRepository.Get(customerId);
            // Local clock time, not UTC.
            localInfo.LastSupportUpdatePrompt = DateTime.Now;
            localInfoRepository.Update(localInfo);
        }

        /// <summary>
        /// Stores a file of the customer on the server; returns the name it is stored under ("" when it failed).
        /// </summary>
        public string UploadFile(int customerId, string folder, string fileName, Stream file, bool overwrite)
        {
            ClearErrors();
            _context.DebugLog.LogMessage("UploadFile: [" + customerId.ToString() + "] [" + folder + "] [" + fileName + "]");

            try
            {
                return _context.ClientFactory.NewCustomerClient(_context).UploadFile(customerId, folder, fileName, file, overwrite);
            }
            catch (HttpRequestException ex)
            {
                AddRequestError(ex);
                // An empty name marks failure; Errors holds the reason.
                return "";
            }
        }

        /// <summary>
        /// Persists an accepted sign-in in this order: licence file, context token, customer row,
        /// settings, then local info. It expects result.Customer to carry CustomerProducts and
        /// CustomerSettings.
        /// </summary>
        internal void StoreLicense(LoginResult result, string token)
        {
            Customer customer = result.Customer;
            _context.DebugLog.LogMessage("StoreLicense: [" + customer.CustomerID.ToString() + "]");

            // Without a session the LicenseID is ""; the FreeTrial role gives LicenseType "Trial"
            // and any other role gives "Standard".
            var license = new
            {
                Token = token,
                CustomerID = customer.CustomerID,
                LicenseID = result.Session == null ? "" : result.Session.LicenseID,
                LicenseType = customer.CustomerProducts.CALDATRODesktopRoleID == Enums.CALDATRODesktopRole.FreeTrial ? "Trial" : "Standard",
                Expiration = customer.CustomerProducts.SubscriptionExpirationDesktop
            };

            string licenseFile = GetLicenseFilePath();
            if (_context.FileOperations.DoesFileExist(licenseFile))
            {
                _context.FileOperations.DeleteFile(licenseFile);
            }
            _context.FileOperations.CreateFile(licenseFile, JsonConvert.SerializeObject(license, new JsonSerializerSettings() { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii }));
            _context.Token = token;

            ICustomerRepository customerRepository = _context.RepositoryFactory.NewCustomerRepository(_context);
            // Upsert: the row counts as present when Get returns a customer with the same ID;
            // otherwise the customer is inserted.
            if (customerRepository.Get(customer.CustomerID).CustomerID == customer.CustomerID)
            {
                customerRepository.Update(customer);
            }
            else
            {
                customerRepository.Insert(customer);
            }

            CustomerSettings settings = customer.CustomerSettings;
            settings.CustomerID = customer.CustomerID;
            // DefaultFilePath falls back in order: the value from the answer, then the path saved
            // locally for this customer, then a subfolder of the documents path.
            if (string.IsNullOrEmpty(settings.DefaultFilePath))
            {
                settings.DefaultFilePath = _context.RepositoryFactory.NewCustomerSetttingsRepository(_context).Get(customer.CustomerID).DefaultFilePath;
            }
            if (string.IsNullOrEmpty(settings.DefaultFilePath))
            {
                settings.DefaultFilePath = _context.FileOperations.GetMyDocumentsPath() + "/CALDATRO";
            }
            SaveCustomerSettings(settings);

            ILocalInfoRepository localInfoRepository = _context.RepositoryFactory.NewLocalInfoRepository(_context);
            // Local info is created once per customer and is not overwritten here, so its stored
            // dates survive a new sign-in.
            if (!localInfoRepository.All().Any(x => x.CustomerID == customer.CustomerID))
            {
                LocalInfo localInfo = new LocalInfo();
                localInfo.CustomerID = customer.CustomerID;
                localInfoRepository.Insert(localInfo);
            }
        }

        private void SaveCustomerSettings(CustomerSettings settings)
        {
            ICustomerSettingsRepository settingsRepository = _context.RepositoryFactory.NewCustomerSetttingsRepository(_context);
            // Same upsert rule as for the customer: a matching ID from Get means update, otherwise
            // insert.
            if (settingsRepository.Get(settings.CustomerID).CustomerID == settings.CustomerID)
            {
                settingsRepository.Update(settings);
            }
            else
            {
                settingsRepository.Insert(settings);
            }
        }

        private string GetLicenseFilePath()
        {
            // The licence file sits in the database's folder: a DBPath inside folder D gives D
            // combined with License.json.
            return Path.Combine(Path.GetDirectoryName(_context.DBPath), LicenseFileName);
        }

        private LoginResult RequestFailed(HttpRequestException ex, Enums.LoginStatus noConnectionStatus)
        {
            AddRequestError(ex);

            LoginResult result = new LoginResult();
            // A status code means the server answered with an error, reported as Unknown; without
            // one, the caller's no-connection status is used.
            result.Status = ex.StatusCode.HasValue ? Enums.LoginStatus.Unknown : noConnectionStatus;
            result.Message = ex.Message;
            return result;
        }

        private void AddRequestError(HttpRequestException ex)
        {
            _context.DebugLog.LogMessage("RequestFailed: " + ex.Message);

            // With a status, the server's message becomes a General error; without one, the fixed
            // NoConnectionMessage is added with type NoConnection.
            if (ex.StatusCode.HasValue)
            {
                AddError(ex.Message, Enums.ErrorMessageType.General);
            }
            else
            {
                AddError(NoConnectionMessage, Enums.ErrorMessageType.NoConnection);
            }
        }

        private void AddResultError(LoginResult result)
        {
            _context.DebugLog.LogMessage("LoginRefused: [" + result.Status.ToString() + "] " + result.Message);

            // A refusal without a message is logged but adds no error.
            if (!string.IsNullOrEmpty(result.Message))
            {
                // Unauthorized maps to UnauthorizedAccount; every other status maps to General.
                AddError(result.Message, result.Status == Enums.LoginStatus.Unauthorized ? Enums.ErrorMessageType.UnauthorizedAccount : Enums.ErrorMessageType.General);
            }
        }
    }
}
