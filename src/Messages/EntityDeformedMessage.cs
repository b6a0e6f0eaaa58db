/*
 * Message pairing one game entity with the cells it occupied before, fixed in the constructor; the
 * cell sequence is kept in a private field and exposed through a read-only property.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Messages
{
    public class EntityDeformedMessage : MessageBase
    {
        public readonly GameEntity Entity;
        private readonly IEnumerable<Cell> _oldOccupiedCells;

        public EntityDeformedMessage(object sender, GameEntity entity, IEnumerable<Cell> oldOccupiedCells)
            : base(sender)
        {
            Entity = entity;
            // The sequence is stored as passed, not enumerated, so a lazily built sequence is
            // evaluated only when a reader enumerates OldOccupiedCells.
            _oldOccupiedCells = oldOccupiedCells;
        }

        public IEnumerable<Cell> OldOccupiedCells
        {
            get { return _oldOccupiedCells; }
        }
    }
}
