/*
 * Declares the CheckSplitResultDto class, which has no members of its own.
 */
namespace Brarovo.Front.Api.Data.DataTransferObjects
{
    public class CheckSplitResultDto
    {
    }
}
