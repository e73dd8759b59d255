// Stand-in for the inspector attribute EnumOrder (an editor drawer outside this repo that lists an enum's
// members in order in Unity's inspector). It has no effect at run time.
using System;
using UnityEngine;

public class EnumOrderAttribute : PropertyAttribute
{
    public EnumOrderAttribute(Type enumType)
    {
    }
}
