/*
 * Holds two lazily created LicenseSettings. Each is marked Licensed and carries its key XML
 * string.
 */
namespace lorrivik {
    using System.IO.Compression;
    using System.Security.Cryptography;

    internal class RsaKeyProvider {
        private static LicenseSettings primarySettings;
        private static LicenseSettings secondarySettings;

        /// <summary>
        /// The first read creates the settings object and later reads return the same one, so a
        /// change any caller makes is seen by all later readers.
        /// </summary>
        public static LicenseSettings PrimarySettings {
            get {
                if (primarySettings == null) {
                    primarySettings = new LicenseSettings();
                    primarySettings.State = LicenseState.Licensed;
                    primarySettings.KeyXml = primaryKeyXml;
                }
                return primarySettings;
            }
        }

        public static LicenseSettings SecondarySettings {
            get {
                if (secondarySettings == null) {
                    secondarySettings = new LicenseSettings();
                    secondarySettings.State = LicenseState.Licensed;
                    secondarySettings.KeyXml = secondaryKeyXml;
                }
                return secondarySettings;
            }
        }

        public RsaKeyProvider() {
        }

        private static string primaryKeyXml = "RSA_PRIMARY_KEY_XML_PLACEHOLDER";
        private static string secondaryKeyXml = "RSA_SECONDARY_KEY_XML_PLACEHOLDER";
    }
}
