/*
 * Resolves root entities during deserialization. It first asks the entities provider for an entity
 * with the given id, and otherwise creates one. Each created entity is cached per id, so repeated
 * references to that id share one object. Child entity registration goes to the base context. The
 * exception is when the empty-id option is on and the id is Guid.Empty; such children are skipped.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization.DeserializationContexts
{
  public sealed class SimpleDeserializationContext : BaseDeserializationContext
  {
    /// <summary>
    /// When true, SetChildEntity ignores children whose id is Guid.Empty instead of passing them to
    /// the base context.
    /// </summary>
    private readonly bool supportDifferentEntitiesWithEmptyId;
    private readonly IEntitiesProvider entitiesProvider;
    /// <summary>
    /// Holds only the entities this context created; entities found through the provider are never
    /// stored here.
    /// </summary>
    private readonly IDictionary<Guid, Entity> rootEntities = new Dictionary<Guid, Entity>(GuidComparer.Default);

    public SimpleDeserializationContext(IEntitiesProvider entitiesProvider, bool supportDifferentEntitiesWithEmptyId = false)
    {
      if (entitiesProvider == null) { throw new ArgumentNullException("entitiesProvider"); }

      this.entitiesProvider = entitiesProvider;
      this.supportDifferentEntitiesWithEmptyId = supportDifferentEntitiesWithEmptyId;
    }

    public override TRootEntityBaseType CreateRootEntity<TRootEntityBaseType>(Guid id, Type type)
    {
      if (type == null) { throw new ArgumentNullException("type"); }

      Entity existingEntity;
      // A repeated id returns the cached instance cast to the requested type, which throws
      // InvalidCastException if that type is incompatible.
      if (rootEntities.TryGetValue(id, out existingEntity))
      {
        return (TRootEntityBaseType)existingEntity;
      }

      var createdEntity = Serializer.CreateRootEntity<TRootEntityBaseType>(type);
      createdEntity.Id = id;
      rootEntities[id] = createdEntity;
      return createdEntity;
    }

    public override TRootEntityBaseType GetRootEntity<TRootEntityBaseType>(Guid id, Type type)
    {
      // A new entity is created only when the provider's TryGet yields null.
      return entitiesProvider.GetEntities<TRootEntityBaseType>().TryGet(id) ?? CreateRootEntity<TRootEntityBaseType>(id, type);
    }

    public override void SetChildEntity(Guid entityId, Entity entity)
    {
      if(supportDifferentEntitiesWithEmptyId && entityId == Guid.Empty) { return; }
      base.SetChildEntity(entityId, entity);
    }

    public override void OnDeserialized(IRootEntity entity)
    {
    }
  }
}
