/*
 * Checks what BaseEntity.New hands out and how the mapping attributes reach Query. A new entity is
 * expected to be a subclass proxy in the Added state with no recorded changes, with DefaultValue
 * applied. Its list properties should hold an empty EntityList, its single related entity should
 * be set, and its LazyLoading properties should be pending. New is expected to throw for a list
 * whose item type has no Relation back to the owner. Setting Deleted on an Added entity detaches
 * it.
 */
using System;
using System.Collections.Generic;
using EntityORM.Core;
using Xunit;

namespace EntityORM.Tests
{
    [MapTo("orders_table"), Distinct]
    public class MappedOrder : BaseEntity<MappedOrder>
    {
        [PrimaryKey]
        public virtual int Id { get; set; }

        [DefaultValue("open"), MapTo("order_status"), Size(10)]
        public virtual string Status { get; set; }

        [Decimal(2), Aggregate(Aggregate.Sum)]
        public virtual decimal Total { get; set; }

        [FromTable("notes_table"), LazyLoading]
        public virtual string Note { get; set; }

        /// <summary>
        /// MappedOrderLine carries a Relation to MappedOrder's Id; UnrelatedOwner below has a list
        /// whose item type has none, and New throws for that one.
        /// </summary>
        public virtual List<MappedOrderLine> Lines { get; set; }

        public virtual MappedOrderInvoice Invoice { get; set; }

        /// <summary>
        /// This property is not virtual, so the proxy cannot override it; with Id still 0 it reads
        /// "Order 0".
        /// </summary>
        public string Caption { get { return "Order " + Id; } }
    }

    public class MappedOrderLine : BaseEntity<MappedOrderLine>
    {
        [Relation(typeof(MappedOrder), "Id")]
        public virtual int OrderId { get; set; }
    }

    public class MappedOrderInvoice : BaseEntity<MappedOrderInvoice>
    {
        [Relation(typeof(MappedOrder), "Id")]
        public virtual int OrderId { get; set; }
    }

    public class UnrelatedOwner : BaseEntity<UnrelatedOwner>
    {
        public virtual List<UnrelatedItem> Strays { get; set; }
    }

    public class UnrelatedItem : BaseEntity<UnrelatedItem>
    {
        public virtual int OwnerId { get; set; }
    }

    public class StatefulItem : BaseEntity<StatefulItem>
    {
        public virtual string Name { get; set; }
    }

    public class NewTests
    {
        [Fact]
        public void NewHandsOutAnAddedProxyFilledFromTheMappingAttributes()
        {
            MappedOrder order = BaseEntity<MappedOrder>.New();

            Assert.True(order.GetType().IsSubclassOf(typeof(MappedOrder)));
            Assert.Equal(EntityState.Added, order.EntityState);
            Assert.Empty(order.ChangedProperties);
            Assert.Equal("open", order.Status);
            Assert.IsType<EntityList<MappedOrderLine>>(order.Lines);
            Assert.Empty(order.Lines);
            Assert.IsAssignableFrom<MappedOrderInvoice>(order.Invoice);
            Assert.Equal(new[] { "Note" }, order.PendingLazyLoadingProperties);
            Assert.Equal("Order 0", order.Caption);

            Query query = new Query(typeof(MappedOrder), 0, new Condition());
            Assert.Equal("orders_table", query.TableName);
            Assert.True(query.IsDistinct);
            // Without MapTo the table name is the class name, and without Distinct the select is
            // not distinct.
            Query plain = new Query(typeof(StatefulItem), 0, new Condition());
            Assert.Equal("StatefulItem", plain.TableName);
            Assert.False(plain.IsDistinct);
        }

        [Fact]
        public void NewThrowsNamingAOneToManyPropertyWhoseTypeHasNoRelationBack()
        {
            Exception error = Assert.Throws<Exception>(() => BaseEntity<UnrelatedOwner>.New());

            Assert.Contains("Strays", error.Message);
        }

        [Fact]
        public void DeletingANewEntityDetachesItWhileAnyOtherStateIsKept()
        {
            StatefulItem added = BaseEntity<StatefulItem>.New();
            // Setting Deleted on an entity that is still Added leaves it Detached with its
            // recorded changes cleared.
            added.EntityState = EntityState.Deleted;
            Assert.Equal(EntityState.Detached, added.EntityState);
            Assert.Empty(added.ChangedProperties);

            StatefulItem stored = BaseEntity<StatefulItem>.New();
            stored.EntityState = EntityState.Unchanged;
            stored.Name = "kept";
            // An entity that was Unchanged keeps the Deleted state along with the single change to
            // Name made before it.
            stored.EntityState = EntityState.Deleted;
            Assert.Equal(EntityState.Deleted, stored.EntityState);
            Assert.Single(stored.ChangedProperties);
        }
    }
}
