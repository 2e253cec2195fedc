/*
 * Resolves root entities for an update by taking existing ones from the entities provider. Missing
 * ones are created and recorded both in a cache and in a set of uninitialized entities.
 * OnDeserialized removes an entity from that set, so UninitializedEntities lists created entities
 * whose OnDeserialized call has not happened yet. TryGetById looks in the cache of entities
 * created during this pass before falling back to the provider.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization.DeserializationContexts
{
  public sealed class UpdateDeserializationContext : BaseDeserializationContext
  {
    #region поля

    private readonly IEntitiesProvider entitiesProvider;

    /// <summary>
    /// Every entity created by this context, keyed by id.
    /// </summary>
    private readonly Dictionary<Guid, Entity> rootEntities = new Dictionary<Guid, Entity>(GuidComparer.Default);
    /// <summary>
    /// Created entities still awaiting OnDeserialized; always a subset of rootEntities.
    /// </summary>
    private readonly Dictionary<Guid, Entity> uninitializedEntities = new Dictionary<Guid, Entity>(GuidComparer.Default);

    #endregion

    #region конструктор

    public UpdateDeserializationContext(IEntitiesProvider entitiesProvider)
    {
      if (entitiesProvider == null) { throw new ArgumentNullException("entitiesProvider"); }

      this.entitiesProvider = entitiesProvider;
    }
    #endregion

    #region свойства

    /// <summary>
    /// Returns the dictionary's live value view, so it reflects later creations and removals; it
    /// must not be enumerated while the context is changing it.
    /// </summary>
    public IReadOnlyCollection<Entity> UninitializedEntities
    {
      get { return uninitializedEntities.Values; }
    }

    #endregion

    #region из базового класса DeserializationContext

    public override TRootEntityBaseType CreateRootEntity<TRootEntityBaseType>(Guid id, Type type)
    {
      if (type == null) { throw new ArgumentNullException("type"); }

      Entity existingEntity;
      if (rootEntities.TryGetValue(id, out existingEntity))
      {
        return (TRootEntityBaseType)existingEntity;
      }

      var createdEntity = Serializer.CreateRootEntity<TRootEntityBaseType>(type);
      createdEntity.Id = id;
      rootEntities[id] = createdEntity;
      // Only a fresh creation is marked uninitialized; a cache hit above does not re-add an entity
      // that OnDeserialized already removed.
      uninitializedEntities[id] = createdEntity;
      return createdEntity;
    }

    public override TRootEntityBaseType GetRootEntity<TRootEntityBaseType>(Guid id, Type type)
    {
      if (type == null) { throw new ArgumentNullException("type"); }
      if (type.IsInterface) { throw new ArgumentException("Interfaces are not supported, use class type."); }

      // An entity found through the provider is returned as is and never enters either dictionary.
      TRootEntityBaseType entity = entitiesProvider.GetEntities<TRootEntityBaseType>().TryGet(id);
      if(entity != null)
      {
        return entity;
      }

      return CreateRootEntity<TRootEntityBaseType>(id, type);
    }

    public override void OnDeserialized(IRootEntity entity)
    {
      if (entity == null) { throw new ArgumentNullException("entity"); }
      // Removing an id not in the set, such as that of a provider-loaded entity, does nothing.
      uninitializedEntities.Remove(entity.Id);
    }

    #endregion

    #region методы

    public TEntity TryGetById<TRootEntityBaseType, TEntity>(Guid id)
      where TRootEntityBaseType : Entity, IRootEntity
      where TEntity : TRootEntityBaseType
    {
      Entity rootEntity;
      // Entities created in this pass take precedence over the provider. A missing id there yields
      // null from TryGet, which casts to null.
      if (rootEntities.TryGetValue(id, out rootEntity))
      {
        return (TEntity)rootEntity;
      }

      return (TEntity)entitiesProvider.GetEntities<TRootEntityBaseType>().TryGet(id);
    }

    #endregion
  }
}
