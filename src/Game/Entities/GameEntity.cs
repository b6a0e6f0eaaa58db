/*
 * An entity type with no members; the tests carry instances of it only as references inside
 * messages.
 */
namespace GalsaNia.Core.Game.Entities
{
    public class GameEntity
    {
    }
}
