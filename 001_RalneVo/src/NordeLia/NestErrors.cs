/*
 * Result codes returned by INesting members; ErrorNone is the first member, so it has value zero
 * and is the enum's default.
 */
namespace NordeLia
{
    public enum NestErrors
    {
        ErrorNone,
        ErrorLicense,
        ErrorLicenseHight,
        ErrorReset,
        ErrorMemory,
        ErrorPartsEmpty,
        ErrorPartsTomany,
        ErrorSheetsEmpty,
        ErrorSheetsTomany,
        ErrorSheetsMatch,
        ErrorInGeometry,
        ErrorIOfile,
        ErrorNoneSolution,
        ErrorBusy,
        ErrorContext,
        ErrorUnexpected
    }
}
