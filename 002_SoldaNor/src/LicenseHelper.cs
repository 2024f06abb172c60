/*
 * Validates a signed license text, passed in or read from the "SoldaNor" registry value, against
 * an embedded public key using Rhino.Licensing's MemoryLicenseValidator. After the signature check
 * it rejects blacklisted user ids and licenses whose Product attribute doesn't name the running
 * assembly's major version, and offers a purchase link for trials. InstallLicense writes the
 * registry value that CheckForLicense reads, so a license must be installed before a check without
 * an argument can pass. Its own checks fail with LicenseNotFoundException; whatever
 * AssertValidLicense throws passes through.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Rhino.Licensing;
using SoldaNor.Licensing;

namespace SoldaNor {
    class LicenseHelper {
        /// <summary>
        /// Each entry is compared byte by byte with the start of a user id's Guid.ToByteArray()
        /// output; a full match rejects the license.
        /// </summary>
        static byte[][] GuidBlacklist = new byte[][]{
         new byte[]{0x00, 0x00, 0x00, 0x00, 
                         0x00, 0x00, 0x00, 0x00, 
                         0x00, 0x00, 0x00, 0x00, 
                         0x00, 0x00, 0x00, 0x00}
        };

        /// <summary>
        /// Returns the validator's license type only when the signature, blacklist and product
        /// checks all pass; a missing or empty registry value throws before any validation.
        /// </summary>
        internal static LicenseType CheckForLicense( String License = null ) {
            LicenseType licType  = new LicenseType();

            if (License == null) {
                License = HelperMethods.GetRegistryValue("SoldaNor");
                if (String.IsNullOrEmpty(License)) {
                    throw new LicenseNotFoundException();
                }
            }
            String PublicKey = LicenseResources.PublicKey;
            using (var validator = new MemoryLicenseValidator(PublicKey, License)) {
                validator.AssertValidLicense();
                // Any exception from the blacklist check becomes LicenseNotFoundException.
                try {
                    LicenseHelper.CheckBlacklist(validator.UserId);
                } catch {
                    throw new LicenseNotFoundException();
                }
                
                AssemblyName myInfo = Assembly.GetExecutingAssembly().GetName();
                int minorVer = 0;
                // The minor version is fixed at 0, so an assembly named Foo at version 3.2 needs
                // Product "Foo 3.0", and every 3.x release accepts the same license.
                if (validator.LicenseAttributes["Product"] != String.Format("{0} {1}.{2}", myInfo.Name, myInfo.Version.Major, minorVer)) {
                    throw new LicenseNotFoundException();
                }

                // If license is a trial, display the expiration date and
                // ask the user if they want to purchase a license.
                if (validator.LicenseType == LicenseType.Trial) {
                    if (MessageBox.Show(String.Format(LicenseResources.LicenseExpiration, 
                                            validator.ExpirationDate, 
                                            LicenseResources.PurchaseWebsite),
                                            LicenseResources.LicenseExpirationTitle,
                                            MessageBoxButtons.YesNo) == DialogResult.Yes) {
                        Process.Start(Properties.Resources.PurchaseWebsite);
                    }
                }
                licType = validator.LicenseType;
                return licType; //Valid License
            }
        }
        /// <summary>
        /// Compares the ActivationCode attribute with the current machine's fingerprint as strings;
        /// any difference throws.
        /// </summary>
        internal static void CheckFingerPrint(MemoryLicenseValidator License) {
            // This checks the hardware-specific fingerprint in the activation code
            // to see if it matches the current hardware's fingerprint.
            // If it doesn't activation has failed.
            if (License.LicenseAttributes["ActivationCode"] != Security.FingerPrint.Value()) {
                throw new LicenseNotFoundException();
            }
        }

        internal static void CheckBlacklist(Guid guid) {
            byte[] guidArray = guid.ToByteArray();
            foreach (byte[] blackGuid in GuidBlacklist) {
                bool failed = false;
                // Only as many bytes as the entry holds are compared; failed marks a differing
                // byte, so an entry with no difference throws.
                for (int i = 0; i < blackGuid.Length; i++) {
                    if (blackGuid[i] != guidArray[i]) {
                        failed = true;
                        break;
                    }
                }
                if (!failed) { 
                    throw new LicenseNotFoundException();
                }
            }
        }
        
        internal static bool InstallLicense(IWin32Window owner) {
            // User browses to the .xml license file, which is stored in the registry.
            using (var dlgOpenFile = new OpenFileDialog()) {
                dlgOpenFile.Filter = "XML files (*.xml)|*.xml";
                // The dialog result is ignored; on cancel FileName stays empty, File.Exists is
                // false, and the method returns false.
                dlgOpenFile.ShowDialog(owner);
                if (File.Exists(dlgOpenFile.FileName)) {
                    // The file's full text is stored rather than its path, so later checks don't
                    // need the file.
                    HelperMethods.SetRegistryValue("SoldaNor", File.ReadAllText(dlgOpenFile.FileName));
                    MessageBox.Show(LicenseResources.LicenseWasInstalled,
                                    LicenseResources.LicenseWasInstalledTitle);
                    return true;
                }
            }
            return false;
        }
    }
}
