/*
 * Lists two correction document types, Income and Outcome.
 */
namespace Brarovo.Front.Api.Data.Device.Tasks
{
    public enum CorrectionDocumentType
    {
        Income,
        Outcome
    }
}
