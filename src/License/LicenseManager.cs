/*
 * Validates license certificates and stores the accepted one in Application.persistentDataPath. A
 * certificate passes only if its serial matches this machine, its key matches the key derived from
 * its expiration date, and that date has not passed in local time.
 */
using System;
using System.IO;
using Holodeck.License;
using UnityEngine;

namespace License
{
    public sealed class LicenseManager : MonoBehaviour
    {
        private static LicenseManager _instance;

        [SerializeField] private string applicationName = "Holodeck One V1";
        
        private const string _licenseCertificateFileName = "LicenseCertificate.hlf";

        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Reads the stored certificate. If the file is missing, the result is false without a log.
        /// </summary>
        public static bool ValidateLicense()
        {
            string path = Path.Combine(Application.persistentDataPath, _licenseCertificateFileName);
            if (!File.Exists(path))
                return false;

            string content = File.ReadAllText(path);
            return ValidateLicense((LicenseCertificate)Serializer.Deserialize(typeof(LicenseCertificate), content));
        }

        /// <summary>
        /// Checks run in this order: serial, key, date format, then year, month and day. Parse
        /// failures return false without a log.
        /// </summary>
        public static bool ValidateLicense(LicenseCertificate certificate)
        {
            if (certificate.serial != LicenseBase.GetSerial())
            {
                Debug.LogWarning($"License validation failed: wrong serial");
                return false;
            }

            if (LicenseBase.CreateSystemKey(certificate.expirationDate) != certificate.key)
            {
                Debug.LogWarning($"License validation failed: wrong key");
                return false;
            }
            
            // The date needs exactly three parts separated by '-', read as year, month and day.
            string[] expirationDateComponents = certificate.expirationDate.Split('-');
            if (expirationDateComponents.Length != 3)
            {
                Debug.LogWarning($"License validation failed: wrong expiration date format");
                return false;
            }

            // year
            if (!int.TryParse(expirationDateComponents[0], out int year))
                return false;
            if (year < DateTime.Now.Year)
            {
                Debug.LogWarning($"License validation failed: license expired (year)");
                return false;
            }

            // month
            if (!int.TryParse(expirationDateComponents[1], out int month))
                return false;
            if (year == DateTime.Now.Year
                && month < DateTime.Now.Month)
            {
                Debug.LogWarning($"License validation failed: license expired (month)");
                return false;
            }
            
            // day
            if (!int.TryParse(expirationDateComponents[2], out int day))
                return false;
            // The comparison is strict, so a license whose date is today still passes and fails
            // from the next day. A later year passes whatever the month and day are.
            if (year == DateTime.Now.Year
                && month == DateTime.Now.Month
                && day < DateTime.Now.Day)
            {
                Debug.LogWarning($"License validation failed: license expired (day)");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads applicationName from _instance, so a LicenseManager must have run Awake first. The
        /// date uses the local time.
        /// </summary>
        public static LicenseRequest CreateLicenseRequest()
        {
            return new LicenseRequest()
            {
                application = _instance.applicationName,
                serial = LicenseBase.GetSerial(),
                date = DateTime.Now.ToString("yyyy-MM-dd_HH:mm:ss")
            };
        }

        /// <summary>
        /// Overwrites any existing certificate at the path that ValidateLicense() reads.
        /// </summary>
        public static void SaveCertificate(LicenseCertificate certificate)
        {
            string content = Serializer.Serialize(typeof(LicenseCertificate), certificate, true);
            string path = Path.Combine(Application.persistentDataPath, _licenseCertificateFileName);
            File.WriteAllText(path, content);
        }
    }
}
