/*
 * Exposes an implementer's RMSelectorMgr through a single read-only Resources property.
 */
using Galmevo.RMLibrary;

namespace Galmevo.CommonDesign
{
    public interface IResourceOwner
    {
       RMSelectorMgr Resources { get; }
    }
}
