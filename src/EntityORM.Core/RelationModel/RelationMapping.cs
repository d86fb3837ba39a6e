/*
 * Records one relation between entity types: whether it is one-to-many, the related type, and the
 * field mapping on each side. All four are set once in the constructor, and only the first two are
 * read back, through getters.
 */
using System;
using Mapping;

namespace RelationModel
{
    internal class RelationMapping
    {
        private bool isOneToMany;
        private Type relatedEntityType;
        private FieldMapping ownerField;
        private FieldMapping relatedField;

        public RelationMapping(bool isOneToMany, Type relatedEntityType, FieldMapping ownerField, FieldMapping relatedField)
        {
            this.isOneToMany = isOneToMany;
            this.relatedEntityType = relatedEntityType;
            this.ownerField = ownerField;
            this.relatedField = relatedField;
        }

        public bool GetIsOneToMany()
        {
            return isOneToMany;
        }

        public Type GetRelatedEntityType()
        {
            return relatedEntityType;
        }
    }
}
