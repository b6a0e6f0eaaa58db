/*
 * Message carrying a group of game entities, with the sender handed to the base class; unlike
 * EntitiesAddedMessage it carries no layer.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Messages
{
    public class EntitiesRemovedMessage : MessageBase
    {
        public readonly IEnumerable<GameEntity> Entities;

        public EntitiesRemovedMessage(object sender, IEnumerable<GameEntity> entities)
            : base(sender)
        {
            Entities = entities;
        }
    }
}
