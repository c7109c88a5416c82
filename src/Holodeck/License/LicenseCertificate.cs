/*
 * Serializable record of an issued license, each field a string defaulting to empty.
 */
using System;

namespace Holodeck.License
{
    [Serializable]
    public class LicenseCertificate
    {
        public string customer = "";
        public string serial = "";
        public string key = "";
        public string date = "";
        public string expirationDate = "";
    }
}
