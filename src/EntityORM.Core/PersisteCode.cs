/*
 * Outcome codes for a persist operation, from completion and cancellation through create, update
 * and delete errors to validation failure.
 */
namespace EntityORM.Core
{
    public enum PersisteCode
    {
        OperationComplete,
        OperationCanceled,
        NothingToDo,
        CreateError,
        UpdateError,
        DeleteError,
        RuleValidationFailed
    }
}
