/*
 * Classifies identity conflicts by which old and new pair of identity and state clash.
 */
namespace Alsanor.Services.Identity
{

    public enum ConflictType
    {
        OldIdStateVsNewIdState,
        OldIdStateVsNewId,
        OldStateVsNewIdState
    }
}
