/*
 * Checks whether an Animator defines a parameter by scanning its parameters for a matching name
 * hash. The string overload hashes the name first. Both return false when nothing matches.
 */
using UnityEngine;

namespace _Core.Scripts
{
public static class AnimatorExtensions
{
    public static bool HasParameter(this Animator animator, int paramHash)
    {
        foreach (var param in animator.parameters)
        {
            if (param.nameHash == paramHash)
                return true;
        }

        return false;
    }

    public static bool HasParameter(this Animator animator, string paramName)
    {
        var paramHash = Animator.StringToHash(paramName);

        return HasParameter(animator, paramHash);
    }
}
}
