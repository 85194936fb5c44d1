/*
 * Extraction mode; Demo limits text output to five pages and wraps it in a banner.
 */
namespace lorrivik {

    public enum ConversionMode {
        Demo = 0,
        Full = 1,
    }
}
