/*
 * Three license kinds with explicit values: Demo 0, Customer 1, Company 2.
 */
namespace lorrivik {

    internal enum LicenseType {
        Demo = 0,
        Customer = 1,
        Company = 2,
    }
}
