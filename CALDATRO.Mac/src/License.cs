using System;
using System.IO;
using CALDATRO.Client;
using Newtonsoft.Json;

namespace CALDATRO.Mac
{
	// The licence that a sign-in stored (CustomerService writes it beside the database); read on each use,
	// so a sign-in or log out made after the start is seen at once.
	public class License : ILicense
	{
		private class LicenseData
		{
			public string Token { get; set; }
			public int CustomerID { get; set; }
			public string LicenseID { get; set; }
			public string LicenseType { get; set; }
			public DateTime Expiration { get; set; }
		}

		public bool HasLicense
		{
			get
			{
				LicenseData data = Read();
				// Both a positive CustomerID and a non-empty token are required.
				return data.CustomerID > 0 && !string.IsNullOrEmpty(data.Token);
			}
		}

		public string Token
		{
			get { return Read().Token; }
		}

		public int CustomerID
		{
			get { return Read().CustomerID; }
		}

		public string LicenseID
		{
			get { return Read().LicenseID ?? ""; }
		}

		public string LicenseType
		{
			get { return Read().LicenseType ?? ""; }
		}

		public DateTime Expiration
		{
			get { return Read().Expiration; }
		}

		/// <summary>
		/// A missing file or a file holding JSON null gives an empty LicenseData (CustomerID 0,
		/// null strings), so HasLicense is false. Malformed JSON makes the deserializer throw.
		/// </summary>
		private LicenseData Read()
		{
			string licenseFile = Path.Combine(Path.GetDirectoryName(PlatformExtensions.App.Context.DBPath), CustomerService.LicenseFileName);

			if (!File.Exists(licenseFile))
			{
				return new LicenseData();
			}

			return JsonConvert.DeserializeObject<LicenseData>(File.ReadAllText(licenseFile)) ?? new LicenseData();
		}
	}
}
