/*
 * Serializable spell entry holding its skill ID, a title and multi-line text content.
 */
using UnityEngine;

[System.Serializable]
public class SpellData
{
    [EnumOrder(typeof(SkillID))]
    public SkillID SpellID;
    public string Title;
    [TextArea(1, 5)]
    public string Content;
}
