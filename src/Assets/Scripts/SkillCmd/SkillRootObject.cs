using UnityEngine;

/// <summary>
/// Concrete sealed component over SkillSystem.srObject, with no members of its own.
/// </summary>
public sealed class SkillRootObject : SkillSystem.srObject
{
    
}
