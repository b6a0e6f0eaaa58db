/*
 * Message pairing one game entity with the cells it occupied before; the entity sits behind a
 * getter-only property over a private field, and the cells use an auto-property with a private
 * setter.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Messages
{
    public class EntityRotatedMessage : MessageBase
    {
        private GameEntity _entity;

        public GameEntity Entity
        {
            get { return _entity; }
        }

        public IEnumerable<Cell> OldOccupiedCells { get; private set; }

        public EntityRotatedMessage(object sender, GameEntity entity, IEnumerable<Cell> oldOccupiedCells) : base(sender)
        {
            _entity = entity;
            OldOccupiedCells = oldOccupiedCells;
        }
    }
}
