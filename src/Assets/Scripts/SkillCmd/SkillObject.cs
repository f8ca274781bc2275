using UnityEngine;

/// <summary>
/// Concrete sealed type. SkillReqMon finds it on parents by this type.
/// </summary>
public sealed class SkillObject : SkillSystem.sObject
{

}
