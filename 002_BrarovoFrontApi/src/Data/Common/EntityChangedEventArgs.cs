/*
 * Pairs an entity of any type with the kind of change it underwent. Both values are fixed at
 * construction and exposed read-only.
 */
namespace Brarovo.Front.Api.Data.Common
{
    /// <summary>
    /// Изменение сущности.
    /// </summary>
    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity, EntityEventType eventType)
        {
            Entity = entity;
            EventType = eventType;
        }

        public T Entity { get; }
        public EntityEventType EventType { get; }
    }
}
