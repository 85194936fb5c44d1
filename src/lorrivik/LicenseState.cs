/*
 * License outcome; only Licensed lifts the demo limits in both extractors.
 */
namespace lorrivik {

    internal enum LicenseState {
        Licensed = 1,
        Unlicensed = 0,
    }
}
