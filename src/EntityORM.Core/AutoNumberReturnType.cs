/*
 * Values an IDataProvider reports through its AutoNumberReturnType property.
 */
namespace EntityORM.Core
{
    public enum AutoNumberReturnType
    {
        Return,
        OutputParameter,
        Requery
    }
}
