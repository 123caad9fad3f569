/*
 * Holds the Mac client's application-wide context as one lazily created shared instance. Load
 * resolves the data directory and database name, with override settings taking precedence, and
 * opens the main SQLite connection plus a legacy one when its file exists. It then reads bundle
 * settings, gathers hardware, machine, OS, Word and app version details, loads the license and
 * probes connectivity. Until Load runs, the connection, path, identity and version properties hold
 * their unset defaults. Email and Customer are recomputed on every read from the current token and
 * license.
 */
using System;
using Foundation;
using CALDATRO.Client;
using CALDATRO.Mac.AppleScripts;
using SQLite;

namespace CALDATRO.Mac
{
	public class GlobalContext : IAppContext
	{
		/// <summary>
		/// Lazy&lt;T&gt; defers construction until Instance is first read and, by default, builds
		/// the object once even under concurrent access.
		/// </summary>
		private static readonly Lazy<GlobalContext> _mySingleton = new Lazy<GlobalContext>(() =>
		{
			return new GlobalContext();
		});

		private SQLiteConnection _connection;
		private SQLiteConnection _legacyConnection;
		private License _license;
		private DebugLog _debugLog;
		private string _dbPath;

		private string _hardwareID;
		private string _machineName;
		private string _token;
		private string _osVersion;
		private string _appVersion;
		private string _apiURL;

		private string _amazonAccessKey;
		private string _amazonSecretAccessKey;
		private string _amazonBucketName;

		private bool _hasLegacyDatabase;
		private bool _hasInternetConnection;

		private PaperOperations _paperOperations = new PaperOperations();
		private ErrorHandler _errorHandler = new ErrorHandler();
		private FileOperations _fileOperations = new FileOperations();
		private PlatformOperations _platformOperations = new PlatformOperations();
		private CALDATROClientFactory _clientFactory = new CALDATROClientFactory();
		private CALDATRORepositoryFactory _repoFactory = new CALDATRORepositoryFactory();
		private FeatureOperations _featureOperations = new FeatureOperations();
		private WordVersions _wordVersions = new WordVersions();

		/// <summary>
		/// The session ID is a fresh GUID per constructed context, so each launch gets a distinct
		/// value unless it is later reassigned through the setter.
		/// </summary>
		public GlobalContext()
		{
			_debugLog = new DebugLog();

			SessionID = Guid.NewGuid().ToString();
		}

		public static GlobalContext Instance
		{
			get
			{
				return _mySingleton.Value;
			}
		}

		public IClientFactory ClientFactory
		{
			get { return _clientFactory; }
		}

		public IRepositoryFactory RepositoryFactory
		{
			get { return _repoFactory; }
		}

		public IFeatureOperations FeatureOperations
		{
			get { return _featureOperations; }
		}

		public SQLiteConnection DBConnection { 
			get
			{
				return _connection;
			}
		}

		public SQLiteConnection LegacyDBConnection
		{
			get
			{
				return _legacyConnection;
			}
		}

		public bool HasLegacyDatabase
		{
			get { return _hasLegacyDatabase; }
		}

		public Enums.Platform Platform { 
			get
			{
				return Enums.Platform.MAC;
			}
		}

		public IErrorHandler ErrorHandler
		{
			get
			{
				return _errorHandler;
			}
		}

		public IPlatformOperations PlatformOperations
		{
			get
			{
				return _platformOperations;
			}
		}

		public IFileOperations FileOperations
		{
			get
			{
				return _fileOperations;
			}
		}

		public ILicense License
		{
			get
			{
				return _license;
			}
		}

		public IDebugLog DebugLog
		{
			get
			{
				return _debugLog;
			}
		}

		public string MachineName
		{
			get
			{
				return _machineName;
			}
		}

		public string HardwareID
		{
			get
			{
				return _hardwareID;
			}
		}

		public string Token
		{
			get
			{
				return _token;
			}
			// Setting the token replaces the one Load copied from the license, and Email follows
			// it immediately because it decodes the token on each read.
			set
			{
				_token = value;
			}
		}

		public Enums.Product Product
		{
			get
			{
				return Enums.Product.MacClient;
			}
		}

		public string OSVersion
		{
			get
			{
				return _osVersion;
			}
		}

		public string WordVersion
		{
			get
			{
				return "";
			}
		}

		public string ApplicationVersion
		{
			get
			{
				return _appVersion;
			}
		}

		/// <summary>
		/// Decoded on every access; see GetEmailFromToken for the accepted token shape.
		/// </summary>
		public string Email
		{
			get
			{
				return GetEmailFromToken();
			}
		}

		public IPaperOperations PaperOperations
		{
			get
			{
				return _paperOperations;
			}
		}

		public string APIUrl
		{
			get
			{
				return _apiURL;
			}
		}

		public AppKit.NSWindowController LastController { get; set; }

		public MainWindowController MainWindowController { get; set; }

        public string AmazonAccessKey { get { return _amazonAccessKey; } }
        public string AmazonAccessSecretKey { get { return _amazonSecretAccessKey; } }
        public string AmazonBucketName { get { return _amazonBucketName; } }

        public string DBPath { get { return _dbPath; } }

		public string SessionID { get; set; }

		/// <summary>
		/// Each read builds a repository and queries again, so callers holding the result get a
		/// snapshot rather than a live object.
		/// </summary>
		public Customer Customer
		{
			get
			{
				return GetCustomer();
			}
		}

		public WordVersions WordVersions
		{
			get
			{
				return _wordVersions;
			}
		}

		public bool HasInternetConnection
		{
			get { return _hasInternetConnection; }
		}

		/// <summary>
		/// Must run before the connection, path, identity or version properties are used, and
		/// before RefreshDBConnection, which reuses the stored path.
		/// </summary>
		public void Load()
		{
			string caldatroDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Application Support/CALDATRO/";
			string caldatroDirectoryOverride = PlatformExtensions.CheckOverrideSetting("CALDATRODirectory");

			// Any non-empty override replaces the default directory wholesale, so it must end with
			// a path separator for the later concatenations to form valid paths.
			if (caldatroDirectoryOverride.Length > 0)
			{
				caldatroDirectory = caldatroDirectoryOverride;
			}

			string dbName = "";

			dbName = "CALDATRO.db3"; 

			string dbNameOverride = PlatformExtensions.CheckOverrideSetting("DBName");

			if (dbNameOverride.Length > 0)
			{
				dbName = dbNameOverride;
			}

			// The directory is created before the SQLite connection is opened, so a first launch
			// has somewhere to put the database file.
			if (!System.IO.Directory.Exists(caldatroDirectory))
			{
				_debugLog.LogMessage("CALDATRODirectoryCreated: " + caldatroDirectory);
				System.IO.Directory.CreateDirectory(caldatroDirectory);
			}

			string apiURLOverride = PlatformExtensions.CheckOverrideSetting("CALDATRO_API_URL");

			// The override wins; otherwise the URL comes from the app bundle's Info dictionary.
			if (apiURLOverride.Length > 0)
			{
				_apiURL = apiURLOverride;
			}
			else
			{
				_apiURL = NSBundle.MainBundle.ObjectForInfoDictionary("CALDATRO_API_URL").ToString();
			}

            _amazonAccessKey = NSBundle.MainBundle.ObjectForInfoDictionary("AAK").ToString();
            _amazonSecretAccessKey = PlatformExtensions.CheckOverrideSetting("ASAK");
            _amazonBucketName = NSBundle.MainBundle.ObjectForInfoDictionary("ABN").ToString();

			// The path is stored separately so RefreshDBConnection can reopen the same file later.
			_dbPath = caldatroDirectory + dbName;
			_connection = new SQLiteConnection(caldatroDirectory + dbName, false);

			_debugLog.LogMessage("DBPath: " + _connection.DatabasePath);

			string legacyDBName = "CALDATROUser.db3";

			// The legacy flag and connection are set only when the older file is present;
			// otherwise HasLegacyDatabase stays false and LegacyDBConnection stays null.
			if (_fileOperations.DoesFileExist(caldatroDirectory + legacyDBName))
			{
				_hasLegacyDatabase = true;
				_legacyConnection = new SQLiteConnection(caldatroDirectory + legacyDBName, false);
			}

			SetHardwareID();

			_debugLog.LogMessage("HardwareID: " + _hardwareID);

			SetMachineName();

			_debugLog.LogMessage("MachineName: " + _machineName);

			SetOSVersion();

			_debugLog.LogMessage("OSVersion: " + _osVersion);

			SetWordVersions();

			_debugLog.LogMessage("WordVersion: " + _wordVersions.Versions);

			SetAppVersion();

			_debugLog.LogMessage("AppVersion: " + _appVersion);

			_license = new License();

			// Without a license the token remains whatever it was before, null on a fresh
			// instance, so Email yields an empty result.
			if (_license.HasLicense)
			{
				_token = _license.Token;
				_debugLog.LogMessage("HasLicense");
			}
			else
			{
				_debugLog.LogMessage("NoLicense");
			}

			CheckInternetConnection();

			_debugLog.LogMessage("Has Connection?: " + HasInternetConnection.ToString());
		}

		/// <summary>
		/// Replaces the held connection with a new one on the same path, which is why Load must
		/// have set the path first.
		/// </summary>
		public void RefreshDBConnection()
		{
			_connection = new SQLiteConnection(_dbPath, false);
			_debugLog.LogMessage("DBPathRefreshed: " + _dbPath);
		}

		private void SetHardwareID()
		{
			// Runs a shell command through AppleScript that reads the platform UUID line from
			// ioreg and extracts the quoted value; the result comes back wrapped in quotes, hence
			// the trim.
			_hardwareID = MonoDevelop.MacInterop.AppleScript.Run("set UUID to (do shell script \" ioreg -rd1 -c IOPlatformExpertDevice | sed -n '/UUID/ s/[ ][ ]*\\\"IOPlatformUUID\\\" = \\\"\\\\([^\\\"][^\\\"]*\\\\)\\\".*/\\\\1/p'\")");
			_hardwareID = TrimAppleScriptQuotes(_hardwareID);
		}

		private void SetMachineName()
		{
			_machineName = System.Environment.MachineName;

			_machineName = _machineName.Replace(".local", "");
			_machineName = _machineName.Replace("-", " ");

			if (_machineName == null)
			{
				_machineName = "Machine Name Not Found";
			}

			// Names longer than 25 characters keep their first 24, so a 30-character name becomes
			// 24 characters while one of exactly 25 is left unchanged.
			if (_machineName.Length > 25)
			{
				_machineName = _machineName.Substring(0, 24);
			}
		}

		private void SetOSVersion()
		{
			_osVersion = MonoDevelop.MacInterop.AppleScript.Run("set os_version to do shell script \"sw_vers -productVersion\"");
			_osVersion = TrimAppleScriptQuotes(_osVersion);
		}

		private void SetWordVersions()
		{
			string wordVersionsOverride = PlatformExtensions.CheckOverrideSetting("WordVersions");

			if (wordVersionsOverride.Length > 0)
			{
				WordVersions wv = new WordVersions();

				// Matching is by substring, so an override such as "2011,2016" sets both flags and
				// HasAny, while "2019" sets neither and leaves HasAny false.
				if (wordVersionsOverride.Contains("2011"))
				{
					wv.Has2011 = true;
				}

				if (wordVersionsOverride.Contains("2016"))
				{
					wv.Has2016 = true;
				}

				if (wv.Has2011 || wv.Has2016)
				{
					wv.HasAny = true;
				}
				else
				{
					wv.HasAny = false;
				}

				_wordVersions = wv;
			}
			else
			{
				// Without an override, detection is delegated to an AppleScript that inspects the
				// machine.
				_wordVersions = AppleScripts.DetectWordVersions.Execute();
			}
		}

		private void SetAppVersion()
		{
			// Combines the short version and the build number, for example "1.2" and "345" give
			// "1.2 - 345".
			_appVersion = NSBundle.MainBundle.InfoDictionary["CFBundleShortVersionString"].ToString() + " - " + NSBundle.MainBundle.InfoDictionary["CFBundleVersion"].ToString();
		}

		/// <summary>
		/// Strips at most one leading and one trailing quote. For example, a quoted "10.15" becomes
		/// 10.15, and a lone quote character becomes an empty string because the second check sees
		/// zero length.
		/// </summary>
		private string TrimAppleScriptQuotes(string textToTrim)
		{
			if (textToTrim.Length > 0 && textToTrim.StartsWith("\""))
			{
				textToTrim = textToTrim.Substring(1, textToTrim.Length - 1);
			}

			if (textToTrim.Length > 0 && textToTrim.EndsWith("\""))
			{
				textToTrim = textToTrim.Substring(0, textToTrim.Length - 1);
			}

			return textToTrim;
		}

		private string GetStringFromBase64(string base64)
		{
			// Convert.FromBase64String throws a FormatException on malformed input, and nothing
			// here catches it.
			byte[] data = Convert.FromBase64String(base64);

			return System.Text.Encoding.UTF8.GetString(data);
		}

		private string GetEmailFromToken()
		{
			string email = "";

			if (!string.IsNullOrEmpty(_token))
			{
				string decodedToken = GetStringFromBase64(_token);

				string[] splitToken = decodedToken.Split(':');

				if (splitToken.Length != 2 ||
					string.IsNullOrEmpty(splitToken[0])
					|| string.IsNullOrEmpty(splitToken[1]))
				{
					return "";
				}

				email = splitToken[0];
			}

			return email;
		}

		private Customer GetCustomer()
		{
			Customer myCustomer = new Customer();

			// With no license or a non-positive customer ID, an empty Customer is returned instead
			// of querying the repository.
			if (_license != null && _license.CustomerID > 0)
			{
				myCustomer = new Client.Repositories.CustomerRepository(this).Get(_license.CustomerID);
			}

			return myCustomer;
		}

		public void CheckInternetConnection()
		{
			System.Net.NetworkInformation.Ping myPing = new System.Net.NetworkInformation.Ping();

			// The flag is reset first so that a failed reply or a thrown exception both leave it
			// false.
			_hasInternetConnection = false;

			try
			{
				System.Net.NetworkInformation.PingReply reply = myPing.Send("www.paper-helper.example");

				if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
				{
					_hasInternetConnection = true;
				}
			}
			catch (Exception ex)
			{
				_debugLog.LogMessage("Connection Check Failed - Error: " + ex.Message);
			}
		}
	}
}
