/*
 * Presents the license screen with two actions. Export writes a license request into a chosen
 * folder, and Install reads a chosen certificate file, validates it and stores it. The static Open
 * goes through the single instance set in Awake, and onLicenseInstalled fires only after a valid
 * certificate has been saved.
 */
using System.IO;
using Holodeck.License;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace License
{
    public class LicenseDialog : MonoBehaviour
    {
        private static LicenseDialog _instance;

        /// <summary>
        /// Static, so its listeners belong to no dialog instance and stay registered until removed.
        /// </summary>
        public static readonly UnityEvent onLicenseInstalled = new UnityEvent();
        
        [SerializeField] private GameObject viewport;
        [SerializeField] private GameObject validationInfo;
        [SerializeField] private TMP_Text textInfo;
        [SerializeField] private Button buttonExport;
        [SerializeField] private Button buttonInstall;
        [SerializeField] private UiLicenseExport licenseExport;
        [SerializeField] private UiLicenseInstall licenseInstall;

        private string _licenseRequestName = "VirtualStudio1_License_Request.hlr";
        
        private void Awake()
        {
            _instance = this;
            viewport.SetActive(false);
            validationInfo.SetActive(false);
        }

        public static void Open()
        {
            _instance.m_Open();
        }

        /// <summary>
        /// Listeners are cleared before they are added, so opening the dialog again does not stack
        /// duplicate handlers.
        /// </summary>
        private void m_Open()
        {
            buttonExport.onClick.RemoveAllListeners();
            buttonExport.onClick.AddListener(() =>
            {
                licenseExport.Open(OnExport, null);
            });
            
            buttonInstall.onClick.RemoveAllListeners();
            buttonInstall.onClick.AddListener(() =>
            {
                licenseInstall.Open(OnInstall, null);
            });
            
            viewport.SetActive(true);
        }

        private void OnInstall(string sourcePath)
        {
            // The file is parsed and validated before anything is saved, so an invalid certificate
            // is never written. In that case the validation message shows and the dialog stays
            // open.
            string fileAsString = File.ReadAllText(sourcePath); 
            var certificate = (LicenseCertificate)Serializer.Deserialize(typeof(LicenseCertificate), fileAsString);
            
            if (!LicenseManager.ValidateLicense(certificate))
            {
                validationInfo.SetActive(true);
                return;
            }

            LicenseManager.SaveCertificate(certificate);
            viewport.SetActive(false);
            onLicenseInstalled.Invoke();
        }

        private void OnExport(string directory)
        {
            LicenseRequest request = LicenseManager.CreateLicenseRequest();
            // The request is written under a fixed file name, replacing any earlier request in the
            // same folder.
            string path = Path.Combine(directory, _licenseRequestName);
            string fileAsString = Serializer.Serialize(typeof(LicenseRequest), request, true);
            File.WriteAllText(path, fileAsString);

            textInfo.text = $"License request exported.\n{path}";
        }
    }
}
