/*
 * Error bits from validation: branch is 1, fall is 2 and collector is 4, so a value of 3 means
 * both a branch error and a fall error.
 */
namespace PELRIMEX.Core.Enums
{
    public enum ErrorStatusValidationSewer
    {
        kNoError        = 0,
        kBranchError    = 1 << 0,
        kFallError      = 1 << 1,
        kCollectorError = 1 << 2
    }
}
