/*
 * Serializable license request: application, machine serial and date, all empty by default.
 */
using System;

namespace Holodeck.License
{
    [Serializable]
    public class LicenseRequest
    {
        public string application = "";
        public string serial = "";
        public string date = "";
    }
}
