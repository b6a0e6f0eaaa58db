/*
 * Turns loaded data into a resource in steps, which run as the caller advances the enumerator.
 */
using System.Collections;

namespace GalsaNia.Core.Resources
{
    public interface IResourceTypeHandler
    {
        IEnumerator Handle(ResourceDefinition def, object data);
    }
}
