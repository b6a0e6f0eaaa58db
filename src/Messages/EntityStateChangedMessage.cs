/*
 * Message carrying only the sender and one game entity, set once in the constructor.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Messages
{
    public class EntityStateChangedMessage : MessageBase
    {
        public readonly GameEntity Entity;

        public EntityStateChangedMessage(object sender, GameEntity entity)
            : base(sender)
        {
            Entity = entity;
        }
    }
}
