/*
 * Per-property check that EntityMetadataCache creates through Activator, so an implementation
 * needs a public parameterless constructor.
 */
namespace EntityORM.Core
{
    public interface IRuleValidation
    {
        bool IsValid(object value);
    }
}
