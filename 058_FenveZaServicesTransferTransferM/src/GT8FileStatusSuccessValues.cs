/*
 * Lists eight consecutive status codes, 112 to 119, and four aliases that reuse them; for example,
 * OK_RATING_MISMATCH equals OK_BUT_WARNINGS_4, which is 116.
 */
namespace FenveZa.Services.Transfer.TransferManager
{
  internal enum GT8FileStatusSuccessValues
  {
    OK_BUT_WARNINGS_0 = 112,
    OK_BUT_WARNINGS_1 = 113,
    OK_BUT_WARNINGS_2 = 114,
    OK_BUT_WARNINGS_3 = 115,
    OK_BUT_WARNINGS_4 = 116,
    OK_BUT_WARNINGS_5 = 117,
    OK_BUT_WARNINGS_6 = 118,
    OK_BUT_WARNINGS_7 = 119,

    OK_OPTION_MISMATCH = OK_BUT_WARNINGS_1,// "OK", minor mismatch

    OK_DERIVATIVE_MISMATCH = OK_BUT_WARNINGS_2,// "OK",minor mismatch

    OK_RATING_MISMATCH = OK_BUT_WARNINGS_4,// "ok",minor mismatch

    OK_RATINGS_KNOWN = OK_BUT_WARNINGS_7,
  }
}
