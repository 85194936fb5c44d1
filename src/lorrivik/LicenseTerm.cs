/*
 * Two license term values: Permanent is 0 and Limited is 1.
 */
namespace lorrivik {

    internal enum LicenseTerm {
        Permanent = 0,
        Limited = 1,
    }
}
