/*
 * Message carrying a group of game entities together with a layer string, with the sender handed
 * to the base class; both fields are fixed once the constructor has run.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Messages
{
    public class EntitiesAddedMessage : MessageBase
    {
        public readonly IEnumerable<GameEntity> Entities;
        public readonly string Layer;

        public EntitiesAddedMessage(object sender, IEnumerable<GameEntity> entities, string layer)
            : base(sender)
        {
            Entities = entities;
            Layer = layer;
        }
    }
}
