/*
 * Message describing one entity going from an Old cell to a New cell, plus the cells it occupied
 * before; every value is set in the constructor and only readable afterwards.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Messages
{
    public class EntityMovedMessage : MessageBase
    {
        public readonly GameEntity Entity;
        private readonly IEnumerable<Cell> _oldOccupiedCells;
        public Cell Old { get; private set; }
        public Cell New { get; private set; }

        public EntityMovedMessage(object sender, GameEntity entity, Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells) : base(sender)
        {
            Old = old;
            New = @new;
			this.Entity = entity;
            _oldOccupiedCells = oldOccupiedCells;
		}

        public IEnumerable<Cell> OldOccupiedCells
        {
            get { return _oldOccupiedCells; }
        }
    }
}
