/*
 * Read-only license view; SupportService takes its customer id from CustomerID.
 */
using System;

namespace CALDATRO.Client
{
    public interface ILicense
    {
        bool HasLicense { get; }

        int CustomerID { get; }

        string LicenseID { get; }

        string LicenseType { get; }

        DateTime Expiration { get; }
    }
}
