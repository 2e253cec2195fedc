/*
 * Builds root entities purely in memory, without consulting any provider. Each id yields one
 * instance, created on first request and returned from the cache afterwards. Interface types are
 * rejected with an ArgumentException.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization.DeserializationContexts
{
  /// <summary>
  /// Десериализация без какой-либо базы данных
  /// </summary>
  public sealed class StandaloneDeserializationContext : BaseDeserializationContext
  {
    /// <summary>
    /// The only source of root entities for this context, filled solely by CreateRootEntity.
    /// </summary>
    private readonly Dictionary<Guid, Entity> rootEntities = new Dictionary<Guid, Entity>(GuidComparer.Default);

    public override TRootEntityBaseType CreateRootEntity<TRootEntityBaseType>(Guid id, Type type)
    {
      if (type == null) { throw new ArgumentNullException("type"); }

      Entity existingEntity;
      if(rootEntities.TryGetValue(id, out existingEntity))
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
      if(type == null) { throw new ArgumentNullException("type"); }
      // The interface check lives only here, so code calling CreateRootEntity directly skips it.
      if (type.IsInterface) { throw new ArgumentException("Interfaces are not supported, use class type."); }

      return CreateRootEntity<TRootEntityBaseType>(id, type);
    }

    /// <summary>
    /// No per-entity bookkeeping exists here, so the method does nothing.
    /// </summary>
    public override void OnDeserialized(IRootEntity entity)
    {
    }
  }
}
