/*
 * Checks change tracking on entities from BaseEntity.New. Once an entity is Unchanged, setting a
 * property turns it Modified and records that property once, keeping the value from before the
 * first change. A Detached entity records nothing and stays Detached. Test parallelization is off
 * for the whole assembly because Config holds static settings that the database tests overwrite.
 */
using EntityORM.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EntityORM.Tests
{
    public class TrackedCustomer : BaseEntity<TrackedCustomer>
    {
        public virtual string Name { get; set; }
        public virtual int Age { get; set; }
    }

    public class ChangeTrackingTests
    {
        [Fact]
        public void SettingAPropertyOfAnUnchangedEntityMarksItModifiedAndKeepsTheFirstOldValue()
        {
            TrackedCustomer customer = BaseEntity<TrackedCustomer>.New();
            customer.Name = "Ann";
            customer.EntityState = EntityState.Unchanged;

            customer.Name = "Bob";
            // The second set must neither add a second entry nor replace the old value "Ann".
            customer.Name = "Cid";

            Assert.Equal(EntityState.Modified, customer.EntityState);
            ChangedProperty change = Assert.Single(customer.ChangedProperties);
            Assert.Equal("Name", change.PropertyName);
            Assert.Equal("Ann", change.OldValue);
            Assert.Equal("Cid", customer.Name);
        }

        [Fact]
        public void ADetachedEntityRecordsNoChange()
        {
            TrackedCustomer customer = BaseEntity<TrackedCustomer>.New();
            customer.EntityState = EntityState.Detached;

            customer.Age = 5;

            Assert.Equal(EntityState.Detached, customer.EntityState);
            Assert.Empty(customer.ChangedProperties);
        }
    }
}
